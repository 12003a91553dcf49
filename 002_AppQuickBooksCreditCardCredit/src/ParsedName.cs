/*
 * Ties together five text fields for a name: the full name and its prefix, first, middle and last
 * parts. GetFullName prefers the full-name field and otherwise joins the non-empty parts with
 * spaces. ParseFullName runs a NameParser over a full string and writes every part back through
 * yX. After parsing, the state helpers pass a value to f(int) on the four part fields, or on all
 * five.
 */
namespace App.QuickBooks.CreditCardCredit {
    using System;

    internal sealed class ParsedName : NameBase {
        internal TextField fullName;
        internal TextField firstName;
        internal TextField middleName;
        internal TextField lastName;
        internal TextField prefix;
        /// <summary>
        /// The constructor stores references to the given TextField objects, so anyone else holding
        /// the same objects sees the writes made here.
        /// </summary>
        internal ParsedName(TextField fullNameField, TextField prefixField, TextField firstNameField, TextField middleNameField, TextField lastNameField) {
            fullName = fullNameField;
            firstName = firstNameField;
            middleName = middleNameField;
            lastName = lastNameField;
            prefix = prefixField;
        }
        internal String GetFullName() {
            String name;
            if (!(fullName.f().Equals(""))) {
                name = fullName.f();
            } else {
                // Each non-empty part adds itself plus a trailing space, and the last part is
                // added without one; for example, parts "Dr", "", "J" and "Smith" give "Dr J
                // Smith".
                name = "";
                if (!(prefix.f().Equals(""))) {
                    name = name + prefix.f() + " ";
                }
                if (!(firstName.f().Equals(""))) {
                    name = name + firstName.f() + " ";
                }
                if (!(middleName.f().Equals(""))) {
                    name = name + middleName.f() + " ";
                }
                name += lastName.f();
            }
            return name;
        }
        internal void ParseFullName(String name) {
            NameParser parser;
            // Null or empty input clears all five fields to "" instead of calling the parser.
            if (name == null || name.Length == 0) {
                fullName.yX("");
                prefix.yX("");
                firstName.yX("");
                middleName.yX("");
                lastName.yX("");
            } else {
                parser = new NameParser();
                parser.O(name);
                fullName.yX(parser.C());
                prefix.yX(parser.g());
                firstName.yX(parser.Y());
                middleName.yX(parser.T());
                lastName.yX(parser.I());
            }
            // If yr() on fullName is true and firstName.TM() is non-zero, the part fields get
            // state 2. If yr() is false they get state 1, and otherwise their state is left
            // unchanged.
            if (fullName.yr() && firstName.TM() != 0) {
                SetNameFieldsState(2);
                return;
            }
            if (!(fullName.yr())) {
                SetNameFieldsState(1);
            }
        }
        internal void ParseNameWithFlags(String name) {
            fullName.w(true);
            firstName.w(true);
            middleName.w(true);
            lastName.w(true);
            prefix.w(true);
            ParseFullName(name);
        }
        public void SetNameFieldsState(int state) {
            firstName.f(state);
            middleName.f(state);
            lastName.f(state);
            prefix.f(state);
        }
        public void SetAllNameState(int state) {
            SetNameFieldsState(state);
            fullName.f(state);
        }
    }
}
