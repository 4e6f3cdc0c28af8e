/*
 * A ScriptableObject asset, creatable from the asset menu, that holds scene and message pairs.
 * GetLoadingMessage returns an empty string for any scene name and does not read Scenes.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Scene helper", menuName = "Simulator/Scene helper")]
public class SceneHelper : ScriptableObject
{

    [System.Serializable]
    public class SceneData{
        [SerializeField]
        public string Scene = "";
        [Multiline, SerializeField]
        public string message = "";
    }
    [Header("Not in use")]
    public List<SceneData> Scenes;

    public string GetLoadingMessage(string sceneName)
    {
        return "";
    }
   
}
