using UnityEngine;

/// <summary>
/// Drives the car on the same object from keys (digital control) or axes while its
/// IRDSCarControllInput has enablePlayerInput.
/// </summary>
public class IRDSPlayerControls : MonoBehaviour
{
	//Inputs
	public string steeringAxis = "Horizontal";
	public string throttleAxis = "Vertical1";
	public string brakeAxis = "Vertical2";
	public string shiftUpButton = "ShiftUp";
	public string shiftDownButton = "ShiftDown";
	public string handbrakeButton = "Jump";
	public string clutchAxis = "Clutch";
	public string startEngineButton = "StartEngine";

	public KeyCode throttleKey = KeyCode.UpArrow;
	public KeyCode altThrottleKey = KeyCode.LeftShift;
	public KeyCode brakesKey = KeyCode.DownArrow;
	public KeyCode leftKey = KeyCode.LeftArrow;
	public KeyCode rightKey = KeyCode.RightArrow;
	public KeyCode handbrakeKey = KeyCode.Space;
	public KeyCode shiftUpKey = KeyCode.A;
	public KeyCode shiftDownKey = KeyCode.Z;
	public KeyCode clutchKey = KeyCode.S;
	public KeyCode startEngineKey = KeyCode.Q;

	private IRDSCarControllInput carInputs;

	void Awake()
	{
		carInputs = GetComponent<IRDSCarControllInput>();
	}

	void Update()
	{
		if (!carInputs.enablePlayerInput)
		{
			return;
		}
		float steer;
		float throttle;
		float brake;
		float handbrake;
		float clutch;
		if (carInputs.GetDigitalControl())
		{
			steer = 0;
			if (Input.GetKey(leftKey))
			{
				steer -= 1;
			}
			if (Input.GetKey(rightKey))
			{
				steer += 1;
			}
			throttle = Input.GetKey(throttleKey) || Input.GetKey(altThrottleKey) ? 1 : 0;
			brake = Input.GetKey(brakesKey) ? 1 : 0;
			handbrake = Input.GetKey(handbrakeKey) ? 1 : 0;
			clutch = Input.GetKey(clutchKey) ? 1 : 0;
		}
		else
		{
			steer = Input.GetAxis(steeringAxis);
			throttle = Input.GetAxis(throttleAxis);
			brake = Input.GetAxis(brakeAxis);
			handbrake = Input.GetButton(handbrakeButton) ? 1 : 0;
			clutch = Input.GetAxis(clutchAxis);
		}
		// Shifts and the engine start act once per press, from the button or the key.
		if (Input.GetButtonDown(shiftUpButton) || Input.GetKeyDown(shiftUpKey))
		{
			carInputs.shiftUp();
		}
		if (Input.GetButtonDown(shiftDownButton) || Input.GetKeyDown(shiftDownKey))
		{
			carInputs.shiftDown();
		}
		if (Input.GetButtonDown(startEngineButton) || Input.GetKeyDown(startEngineKey))
		{
			carInputs.StartEngine();
		}
		carInputs.setSteerInput(steer);
		carInputs.setThrottleInput(throttle);
		carInputs.setBrakeInput(brake);
		carInputs.setHandBrakeInput(handbrake);
		// The clutch control is a pedal that disengages while pressed; the drivetrain reads 1 as engaged.
		carInputs.setClutchInput(1 - clutch);
	}
}
