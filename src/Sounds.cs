/// <summary>
/// Each sound's clip is the resource "Sounds/" + its name.
/// </summary>
public enum Sounds
{
	Step,
	ClimbLadder,
	TapColored,
	TapWhite,
	Click
}
