//! Space in which the transform actions read and write positions and angles:
//! Local uses localPosition / localEulerAngles, World uses position / eulerAngles.
//! Scale is always the local scale.
public enum CCCoordinate
{
	Local,
	World,
}
