/*
 * Shows or hides a GUIText when the scene starts. When shown, it sizes the text's font to the
 * screen and tints it with fontColor.
 */
using UnityEngine;

public class IRDSInitialCounter : MonoBehaviour
{
	public int fontSize;
	public Color fontColor;
	float scale;
	public bool activateGameObject;
	//Start
	void Start ()
	{
		if(activateGameObject)	
		{
			activateGUI();
			//Scale Manager
			scale = Mathf.Min(Screen.width/1000.0f, Screen.height/1000.0f);
			applyModifications();
		}
		else
		{
			deactivateGUI();
		}
	}

	//Apply GUI Modifications
	public void applyModifications()
	{
		applyModifications(Vector2.zero);
	}

	//Apply GUI Modifications
	public void applyModifications(Vector2 sceneScreen)
	{
		if(!Application.isPlaying)
		scale = Mathf.Min(sceneScreen.x/1000.0f, sceneScreen.y/1000.0f);
		else
		guiText.material.color = fontColor;
		
		// For example, an 800×600 screen gives a scale of 0.6, so a fontSize of 40 becomes 24.
		// FloorToInt rounds any fractional size down.
		guiText.fontSize = Mathf.FloorToInt(fontSize*scale);

	}
	//Dispay GUI
	public void activateGUI()
	{
		this.GetComponent<GUIText>().enabled = true;
	}

	//Hide GUI
	public void deactivateGUI()
	{
		this.GetComponent<GUIText>().enabled = false;
	}
}
