using System;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Org.BouncyCastle.Crypto.Digests;
using Xunit;

namespace Tests
{
	public class CiphersTests
	{
		static string Hex(byte[] bytes)
		{
			return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
		}

		[Fact]
		public void KeccakDigestsMatchTheKnownVectorAndAReferenceOverSplitInput()
		{
			// Keccak-256 of the empty message (published vector).
			Assert.Equal("c5d2460186f7233c927e7db2dcc703c0e500b653ca82273b7bfad8045d85a470",
				Hex(new Ciphers.DigestAlgorithm().ComputeHash(new byte[0])));
			// 224/256/384 over input fed in pieces that cross the block boundaries, against BouncyCastle's Keccak.
			byte[] data = Encoding.ASCII.GetBytes(new string('q', 333));
			HashAlgorithm[] hashes = { new Ciphers.CompactSpongeHashAlgorithm(), new Ciphers.DigestAlgorithm(), new Ciphers.WideDigestAlgorithm() };
			int[] bits = { 224, 256, 384 };
			for (int i = 0; i < hashes.Length; i++)
			{
				HashAlgorithm hash = hashes[i];
				hash.TransformBlock(data, 0, 70, null, 0);
				hash.TransformBlock(data, 70, 150, null, 0);
				hash.TransformFinalBlock(data, 220, data.Length - 220);
				KeccakDigest reference = new KeccakDigest(bits[i]);
				reference.BlockUpdate(data, 0, data.Length);
				byte[] expected = new byte[bits[i] / 8];
				reference.DoFinal(expected, 0);
				Assert.Equal(Hex(expected), Hex(hash.Hash));
			}
		}

		[Fact]
		public void LoadCertificateFormReturnsTheTypedPasswordAndUnmasksItOnRequest()
		{
			using (nsoftware.core.LoadCertificateForm form = new nsoftware.core.LoadCertificateForm())
			{
				TextBox password = form.Controls.OfType<TextBox>().Single();
				CheckBox show = form.Controls.OfType<CheckBox>().Single();
				password.Text = "s3cret";
				Assert.Equal("s3cret", form.Password);
				Assert.Equal('*', password.PasswordChar);
				show.Checked = true;
				Assert.Equal('\0', password.PasswordChar);
				show.Checked = false;
				Assert.Equal('*', password.PasswordChar);
			}
		}

		[Fact]
		public void GeneratedPrimeKeepsAnEvenResidueOfAnOddModulus()
		{
			var residue = App.Networking.BigNumber.FromLong(4);
			var modulus = App.Networking.BigNumber.FromLong(3);
			var prime = App.Networking.CryptoHelpers.GeneratePrime(App.Networking.BigNumber.FromLong(100), App.Networking.BigNumber.FromLong(1000), residue, modulus, new Random(1));
			Assert.Equal(residue.Mod(modulus), prime.Mod(modulus));
		}

		[Fact]
		public void CryptoRandomBytesIncludeZero()
		{
			byte[] bytes = new byte[4096];
			new App.Networking.CryptoRandom().NextBytes(bytes);
			Assert.Contains((byte)0, bytes);
		}

		[Fact]
		public void EqualQualifiedAttributesAreOneSetEntry()
		{
			var attributes = new System.Collections.Generic.HashSet<object>();
			attributes.Add(new App.Networking.QualifiedAttribute("id", "urn:a", "a", "1"));
			attributes.Add(new App.Networking.QualifiedAttribute("id", "urn:a", "b", "2"));
			Assert.Single(attributes);
		}
	}
}
