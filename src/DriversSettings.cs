/*
 * Holds the bounds for one AI skill level as pairs of public floats. Each pair is the tuning
 * value's name followed by a Min or Max suffix. RaceScene.Level fills every field by reflection
 * from that suffix, so every field must stay a float and end in Min or Max.
 */
using UnityEngine;

/// <summary>
/// One AI skill level: IRDSPlaceCars.loadAI draws each tuning value between its Min and Max.
/// </summary>
[System.Serializable]
public class DriversSettings
{
	public float AggressivenessOnBrakeMin, AggressivenessOnBrakeMax;
	public float speedSteeringFactorMin, speedSteeringFactorMax;
	public float LOOKAHEAD_FACTORMin, LOOKAHEAD_FACTORMax;
	public float CorneringSpeedFactorMin, CorneringSpeedFactorMax;
	public float maxDriftAngleMin, maxDriftAngleMax;
	public float steeringDriftFactorMin, steeringDriftFactorMax;
	public float sideAvoidingFactorMin, sideAvoidingFactorMax;
	public float collisionSideFactorMin, collisionSideFactorMax;
	public float overtakeFactorMin, overtakeFactorMax;
	public float humanErrorMin, humanErrorMax;
	public float overtakeSpeedDiferenceMin, overtakeSpeedDiferenceMax;
	/// <summary>
	/// Here the value's own name ends in Max or Min. overtakeOffsetIncrementMaxMin is the lower
	/// bound of overtakeOffsetIncrementMax, and the line below is the same pattern for
	/// overtakeOffsetIncrementMin.
	/// </summary>
	public float overtakeOffsetIncrementMaxMin, overtakeOffsetIncrementMaxMax;
	public float overtakeOffsetIncrementMinMin, overtakeOffsetIncrementMinMax;
	public float shifFactorMin, shifFactorMax;
	public float tyrechangePorcentageMin, tyrechangePorcentageMax;
	public float fuelloadPorcentageMin, fuelloadPorcentageMax;
	public float FullAccelMaringMin, FullAccelMaringMax;
	public float frontCollDistMin, frontCollDistMax;
	public float backCollDistMin, backCollDistMax;
	public float sideMarginMin, sideMarginMax;
	public float heightMarginMin, heightMarginMax;
	public float LENGTH_MARGINMin, LENGTH_MARGINMax;
	public float SIDE_MARGINMin, SIDE_MARGINMax;
	public float driftingThrotleFactorMin, driftingThrotleFactorMax;
	public float backToLineIncrementMin, backToLineIncrementMax;
}
