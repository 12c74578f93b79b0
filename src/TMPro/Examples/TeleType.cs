using UnityEngine;
using TMPro;
using System.Collections;

namespace TMPro.Examples
{

    /// <summary>
    /// Reveals a TMP text one character at a time, every 0.05 seconds.
    /// </summary>
    public class TeleType : MonoBehaviour
    {

        private TMP_Text m_textMeshPro;


        void Awake()
        {
            m_textMeshPro = GetComponent<TMP_Text>();
        }

        public void StartReveal()
        {
            StartCoroutine(Reveal());
        }

        /// <summary>
        /// Method revealing the text one character at a time.
        /// </summary>
        /// <returns></returns>
        IEnumerator Reveal()
        {
            // Forces a mesh update so textInfo.characterCount reflects the current text before it
            // is read.
            m_textMeshPro.ForceMeshUpdate();

            int totalVisibleCharacters = m_textMeshPro.textInfo.characterCount; // Get # of Visible Character in text object

            Debug.Log("Char Count: " + totalVisibleCharacters);

            int counter = 0;
            int visibleCount = 0;

            // Counts from 0 up to characterCount inclusive, so the last step shows the full text.
            // Empty text stops at once.
            while (true)
            {
                visibleCount = counter;

                Debug.Log("Visible Count: " + visibleCount);

                m_textMeshPro.maxVisibleCharacters = visibleCount; // How many characters should TextMeshPro display?

                if (visibleCount >= totalVisibleCharacters)
                    break;

                counter += 1;

                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
