/*
 * Holds a name, a value and an enabled flag; the parameterless constructor gives two empty strings
 * and true.
 */
namespace dro150A {
internal class LUi {

	private string name;

	private string value;

	private bool enabled;



	public LUi() : this("", "", true) {

	}



	public LUi(string name, string value, bool enabled) {

		this.name = name;
		this.value = value;
		this.enabled = enabled;

	}

}
}
