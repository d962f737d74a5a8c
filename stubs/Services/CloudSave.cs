// Stand-in for cloud save (Unity.Services.CloudSave): each signed-in player's keys kept in this
// process. Not the real service.
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;

namespace Unity.Services.CloudSave
{
    public class CloudSaveService
    {
        public static CloudSaveService Instance { get; } = new CloudSaveService();

        public DataService Data { get; } = new DataService();

        /// <summary>
        /// Host/test-facing: forgets every player's keys.
        /// </summary>
        public static void Reset()
        {
            Instance.Data.Player.saved.Clear();
        }
    }

    public class DataService
    {
        public PlayerDataService Player { get; } = new PlayerDataService();
    }

    /// <summary>
    /// The keys of the signed-in player. Calls while nobody is signed in throw
    /// RequestFailedException.
    /// </summary>
    public class PlayerDataService
    {
        internal readonly Dictionary<string, Dictionary<string, object>> saved = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// Each given key replaces that key; the others stay.
        /// </summary>
        public Task SaveAsync(Dictionary<string, object> data)
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                return Task.FromException(new RequestFailedException(401, "The player is not signed in."));
            }

            Dictionary<string, object> keys;
            if (!saved.TryGetValue(AuthenticationService.Instance.PlayerId, out keys))
            {
                keys = new Dictionary<string, object>();
                saved.Add(AuthenticationService.Instance.PlayerId, keys);
            }
            foreach (KeyValuePair<string, object> entry in data)
            {
                keys[entry.Key] = entry.Value;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the asked keys that exist are in the answer.
        /// </summary>
        public Task<Dictionary<string, Item>> LoadAsync(HashSet<string> keys)
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                return Task.FromException<Dictionary<string, Item>>(new RequestFailedException(401, "The player is not signed in."));
            }

            Dictionary<string, Item> answer = new Dictionary<string, Item>();
            Dictionary<string, object> stored;
            if (saved.TryGetValue(AuthenticationService.Instance.PlayerId, out stored))
            {
                foreach (string key in keys)
                {
                    object value;
                    if (stored.TryGetValue(key, out value))
                    {
                        answer.Add(key, new Item(new ItemValue(value)));
                    }
                }
            }
            return Task.FromResult(answer);
        }
    }

    /// <summary>
    /// One stored key's entry in a load answer.
    /// </summary>
    public class Item
    {
        internal Item(ItemValue value)
        {
            Value = value;
        }

        public ItemValue Value { get; }
    }

    public class ItemValue
    {
        private readonly object value;

        internal ItemValue(object value)
        {
            this.value = value;
        }

        /// <summary>
        /// The stored value as T, converted when it was saved as another type.
        /// </summary>
        public T GetAs<T>()
        {
            if (value is T same)
            {
                return same;
            }
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
