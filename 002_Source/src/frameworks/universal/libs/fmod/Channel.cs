/*
 * Declares an empty Channel class in the FMOD namespace.
 */
namespace FMOD
{
	public class Channel
	{
	}
}
