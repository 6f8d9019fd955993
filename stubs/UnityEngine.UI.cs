// Stand-ins for the engine's UI and its scene loading, which builds what the host registered.
namespace UnityEngine.UI
{
    public class Slider : Component { public float value; }
    public class RawImage : Component { public Rect uvRect; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name)
        {
            foreach (var gameObject in GameObject.scene.ToArray()) Object.Destroy(gameObject);
            Engine.Scene = name;
            Engine.Scenes[name]();
        }
    }
}
