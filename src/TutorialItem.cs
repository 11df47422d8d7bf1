/*
 * Describes one tutorial step, serializable: pointer, button, glow and text each pair a show flag
 * with a position.
 */
using UnityEngine;

[System.Serializable]
public struct TutorialItem 
{
	public bool isShowPointer;
	public Vector3 pointerPosition;
    public bool isShowButton;
    public Vector3 buttonPosition;
    public Vector2 buttonSize;
    public bool isShowGlow;
    public Vector3 glowPosition;
    public bool isShowText;
    public Vector3 textPosition;
    public string text;
}
