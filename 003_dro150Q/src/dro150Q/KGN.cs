/*
 * Factory override: each dO call returns a new KGp instance typed as GA.
 */
namespace dro150Q;

using System.Resources;
using System.Security.Cryptography.X509Certificates;
using dro153j;
using dro155a;
using dro1682;
using dro72.r61;
using dro72.u6;
using Microsoft.Win32;

internal sealed class KGN : Ry
{
	public override GA dO()
	{
		GA derived = new KGp();
		return derived;
	}
}
