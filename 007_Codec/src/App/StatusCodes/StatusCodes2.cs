/*
 * Holds three static integer codes that the static constructor sets to 0, 1 and 2.
 */
namespace App.StatusCodes
{
	internal sealed class StatusCodes2 : ModelBase
	{
		internal static int FirstCode;

		internal static int SecondCode;

		internal static int ThirdCode;

		static StatusCodes2()
		{
			FirstCode = 0;
			SecondCode = 1;
			ThirdCode = 2;
		}
	}
}
