/*
 * Holds the three text fields of one stats row, filled by StatsMenu.RenderUsers.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPlayer : MonoBehaviour
{
    public Text username;
    public Text number;
    public Text score;
}
