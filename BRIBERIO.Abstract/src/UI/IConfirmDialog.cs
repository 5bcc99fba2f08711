namespace BRIBERIO.Abstract.UI
{
}
