/*
 * Loads the "Main" scene in the background half a second after start-up and shows its progress as
 * a whole percentage. The coroutine sets the shared operation that Update polls each frame, which
 * shows 0% until it exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

// This class is responsible for displaying the progress while the game is loading
public class LoadingScript : MonoBehaviour
{
    public TextMeshProUGUI progress;
    
    private AsyncOperation async;

    private void Start()
    {
        StartCoroutine(LoadMainScene());
    }

    private IEnumerator LoadMainScene()
    {
        yield return new WaitForSeconds(0.5f);
        async = SceneManager.LoadSceneAsync("Main");
        yield return async;
    }

    private void Update()
    {
        if (async == null)
        {
            progress.SetText("0%");
            return;
        }

        float percentage = async.progress * 100;

        // Values under 90 get 10 added, so a progress of 0.45 displays 55%.
        if(percentage < 90)
            percentage = percentage + 10;

        progress.SetText(((int)percentage).ToString() + "%"); 

        if (async.isDone)
        {
            SceneManager.LoadScene("Main");
        }
    }
}
