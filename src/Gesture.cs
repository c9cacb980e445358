/// <summary>
/// Rock, Paper and Scissors get ordinals 0, 1 and 2; Beats holds when this ordinal is one ahead
/// modulo three, so Paper beats Rock.
/// </summary>
public class Gesture : PolymorphicEnum<Gesture>
{
		public virtual bool Beats (Gesture other)
		{
				return (this.Ordinal - other.Ordinal + 3) % 3 == 1;
		}

		public static Gesture Rock = PolymorphicEnum<Gesture>.Register ();
		public static Gesture Paper = PolymorphicEnum<Gesture>.Register ();
		public static Gesture Scissors = PolymorphicEnum<Gesture>.Register ();
}
