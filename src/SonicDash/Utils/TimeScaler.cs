/*
 * The speed of the game clock: Game scales the engine's time (1 = normal speed).
 */
using UnityEngine;

namespace SonicDash.Utils
{
    public static class TimeScaler
    {
        public static float Game
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }
    }
}
