using Bellaria.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// A Text on the same object, localized by Key; the key's text may hold one parameter, {0}.
    /// </summary>
    public class TranslatableItem : MonoBehaviour
    {
        public string Key;

        public void SetParameter(int value)
        {
            GetComponent<Text>().text = BellariaLanguageManager.GetText(Key, new object[] { value });
        }
    }
}
