/*
 * Enables its listed objects when the stored event name equals eventName exactly; since
 * LoadingScene stores names lowercased, eventName must be lowercase to match.
 */
using UnityEngine;

public class SpecialEvent : MonoBehaviour
{
    public string eventName;
    public GameObject[] activate;

    public void Start()
    {
        if(PlayerPrefs.HasKey("SpecialEvent"))
            if (PlayerPrefs.GetString("SpecialEvent") == eventName)
                foreach (var x in activate)
                    x.SetActive(true);
    }
}
