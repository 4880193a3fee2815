using UnityEngine;

namespace Showcase
{
    /// <summary>
    /// Present only in the exhibition build's scenes. Without it Instance stays null, so the pause
    /// menu keeps its Main Menu button and Quit closes the application.
    /// </summary>
    public class Showcase : MonoBehaviour
    {
        public static Showcase Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }
    }
}
