using UnityEngine;

namespace Evergreen.UUI.Colors
{
    /// <summary>
    /// Names one colour of the themes; a theme holds a colour under each key's name.
    /// </summary>
    public class ColorKey : ScriptableObject
    {
    }
}
