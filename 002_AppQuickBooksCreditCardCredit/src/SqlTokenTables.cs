/*
 * Holds lazily built token tables: a small set of words matched case-insensitively, and a list
 * holding a single operator.
 */
using System.Collections.Generic;
namespace App.QuickBooks.CreditCardCredit {
	internal sealed class SqlTokenTables {
		private static string[] operatorTokens;
		private static Dictionary<string,bool> keywords;
		public static bool Enabled=true;
		public static bool IsKeyword(string word) {
			if(keywords==null) {
				keywords=new Dictionary<string,bool>();
				keywords.Add("transactions",true);
				keywords.Add("assignedid",true);
				keywords.Add("limit",true);
			}
			// Lower-casing the input means "LIMIT" and "Limit" both match the "limit" entry.
			return keywords.ContainsKey(word.ToLower());
		}
		public static string[] GetOperatorTokens() {
			if(operatorTokens==null) {
				List<string> tokens=new List<string>();
				tokens.Add("=");
				operatorTokens=tokens.ToArray();
			}
			// The same cached array is returned on every call.
			return operatorTokens;
		}
	}
}
