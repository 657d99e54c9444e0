/*
 * Serializable set of car input bindings with no logic: an axis or button name for steering,
 * throttle, brake, shift up and down, handbrake, clutch and engine start, and a KeyCode for each
 * of those actions, with left shift as a second throttle key.
 */
using UnityEngine;

[System.Serializable]
public class IRDSControlAsigment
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
}
