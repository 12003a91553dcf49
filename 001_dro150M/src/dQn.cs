/*
 * Stores a name, a value and an enabled flag. The parameterless constructor gives empty strings
 * and enabled set to true.
 */
using System;


namespace dro150M{
  internal class dQn {
    private string name;
    private string value;
    private bool enabled;
    public dQn() : this("", "", true) {
    }

    public dQn(String name, String value, bool enabled) {
      this.name = name;
      this.value = value;
      this.enabled = enabled;
    }
  }
}
