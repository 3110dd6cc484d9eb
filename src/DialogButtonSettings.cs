/*
 * Describes one DialogWindow button: its label, colour and the action PressButton runs after
 * closing.
 */
using UnityEngine;

public class DialogButtonSettings
{
	public string buttonText;

	public Color buttonColor;

	public System.Action action;
}
