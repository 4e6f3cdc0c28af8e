// Stand-in for PUN's SceneManagerHelper: the active scene's name.
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public static class SceneManagerHelper
    {
        public static string ActiveSceneName => SceneManager.GetActiveScene().name;
    }
}
