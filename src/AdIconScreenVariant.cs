/// <summary>
/// The screen shapes an icon placement is laid out for; Any fits every screen.
/// </summary>
public enum AdIconScreenVariant
{
	Any,
	Aspect_4x3,
	Aspect_16x9,
	Aspect_21x9
}
