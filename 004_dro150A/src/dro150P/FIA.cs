/*
 * Holds one private static Random, created when the type is initialized.
 */
namespace dro150P {
    using System;
    
    internal class FIA {
        private static Random u = new Random();
    }
}
