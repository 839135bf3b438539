/*
 * Empty marker component: UIScreenManager treats children carrying it as switchable screens.
 */
using UnityEngine;

namespace Sniper.UI.Game.GameScreen
{
    public class UIScreen : MonoBehaviour
    {
    }
}
