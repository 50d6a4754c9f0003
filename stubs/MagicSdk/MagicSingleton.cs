// Stand-in for the MagicSdk ad/analytics SDK's MagicSDK.MagicSingleton<T> (the SDK is not available here).
namespace MagicSDK
{
    /// <summary>
    /// Base of the SDK's singletons: Instance makes one T the first time it is read and returns
    /// that same object afterwards.
    /// </summary>
    public class MagicSingleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new T();
                return _instance;
            }
        }
    }
}
