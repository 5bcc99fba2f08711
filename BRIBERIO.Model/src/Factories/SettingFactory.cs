/*
 * Creates a Settings entry that holds a value of any type under the given name and owner.
 */
namespace BRIBERIO.Model.Factories
{
    public class SettingFactory
    {
        public static Settings CreateSetting(string name, object value, string userId)
        {
            var setting = ModelFactory.Create<Settings>(name, userId);
            setting.Value = value;

            return setting;
        }
    }
}
