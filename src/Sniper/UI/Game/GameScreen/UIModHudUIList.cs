using UnityEngine;

namespace Sniper.UI.Game.GameScreen
{
    /// <summary>
    /// Empty component; Start and Update do nothing yet.
    /// </summary>
    public class UIModHudUIList : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
