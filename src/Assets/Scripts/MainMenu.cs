/*
 * Plays the menu music by jumping the mixer between snapshots named "00" to "08", picking one at
 * random about every 16.7s, and offers buttons for starting a round or opening stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour
{
    public AudioMixer mixer;

    public void Start()
    {
        StartCoroutine(ChangeSong());
    }

    public void StartGame()
    {
        SceneManager.LoadScene("main");
    }

    public void ShowScore()
    {
        SceneManager.LoadScene("stats");
    }

    IEnumerator ChangeSong()
    {
        // Integer Random.Range excludes 9, so the snapshot digit runs from 0 to 8.
        int snp = Random.Range(0, 9);
        mixer.FindSnapshot("0"+snp).TransitionTo(0);
        while (true)
        {
            snp = Random.Range(0, 9);
            mixer.FindSnapshot("0"+snp).TransitionTo(0);
            yield return new WaitForSecondsRealtime(8.34f);
            mixer.FindSnapshot("0"+snp).TransitionTo(0);
            yield return new WaitForSecondsRealtime(8.34f);
        }
    }
}
