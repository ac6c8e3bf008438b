namespace RalteRex.Services
{
    public interface IDeviceIdentifierService
    {
        string GetDeviceId();
    }

    /// <summary>
    /// Gives this installation's id: made once, then kept in secure storage so that clearing the
    /// preferences at logout does not change it.
    /// </summary>
    public class DeviceIdentifierService : IDeviceIdentifierService
    {
        const string Key = "DeviceId";

        public string GetDeviceId()
        {
            var id = Preferences.Get(Key, string.Empty, "device");
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                Preferences.Set(Key, id, "device");
            }
            return id;
        }
    }
}
