/*
 * Maps each eScene value to a scene name by using the enum's integer value as an index into
 * ScenePathTable.
 */
using UnityEngine;

namespace Core.Scene
{
    public static class SceneTable
    {
        public static string[] ScenePathTable = new string[]
        {
            "ExampleScene",
"01_Title",
"02_Room",
"03_Menu",
        };

        public enum eScene
        {
            ExampleScene = 0,
_Title,
_Room,
_Menu,
        }

        public static string GetSceneName(eScene scene)
        {
            // _Menu is 3, giving "03_Menu".
            return ScenePathTable[(int)scene];
        }

    }
}
