// The scenes and prefabs the game loads, built in code with only the objects the scripts use.
using UnityEngine;

namespace Player
{
    public static partial class SceneBook
    {
        public static void Register()
        {
        }
    }
}
