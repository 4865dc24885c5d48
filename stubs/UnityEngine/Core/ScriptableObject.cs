// Stand-in for UnityEngine.ScriptableObject, SceneManager and Android's Java bridge (Unity is not available here).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so);
            so.name = type.Name;
            return so;
        }
    }

    // There is no Android runtime here: every Java call answers with the default value of its type.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string method, params object[] args) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default;
        public void Call(string method, params object[] args) { }
        public T Get<T>(string field) => default;
        public T GetStatic<T>(string field) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        /// <summary>
        /// The mode is ignored in this stub, unlike Unity, where Additive loads the scene alongside
        /// those already open.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
            // The operation is finished before it is returned, so allowSceneActivation has no
            // effect, unlike Unity, where loading runs over later frames.
            return new AsyncOperation { isDone = true };
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
