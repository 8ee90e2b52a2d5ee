/*
 * Holds the status and description labels of one skill-point stat panel.
 */
using UnityEngine;

public class ShowSPStatItem : MonoBehaviour 
{
    public UILabel statusLabel;
    public UILabel informLabel;
}
