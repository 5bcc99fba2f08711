namespace BRIBERIO.Abstract.Schedule
{
}
