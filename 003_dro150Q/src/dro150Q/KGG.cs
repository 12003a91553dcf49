/*
 * Holds one private static Random, created when the type initializes.
 */
namespace dro150Q
{
	using System;
	internal class KGG
	{
		private static System.Random random = new System.Random();
	}

}
