/// <summary>
/// Holds the animator parameter names used for person and weapon animations as string constants, so
/// callers share one spelling.
/// </summary>
public class AnimatorParameter
{
	public class Person
	{
		public static readonly string LookAround = "LookAround";

		public static readonly string Texting = "Texting";

		public static readonly string KillHead = "KillHead";

		public static readonly string KillBody = "KillBody";

		public static readonly string HitHead = "HitHead";

		public static readonly string HitBody = "HitBody";

		public static readonly string Aim = "Aim";
	}

	/// <summary>
	/// Weapon names are lowercase, unlike the Person names. Animator parameter lookup by name is
	/// case-sensitive, so each string must match the controller exactly.
	/// </summary>
	public class Weapon
	{
		public static readonly string Bolled = "bolled";

		public static readonly string Carry = "carry";

		public static readonly string Shoot = "shoot";

		public static readonly string Up = "up";

		public static readonly string Reload = "reload";
	}
}
