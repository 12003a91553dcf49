/*
 * Holds nine unM objects and one integer. V calls C on every unM field and sets the integer to
 * zero. Each string getter returns T from its own field, and y returns the integer. Clone makes a
 * shallow copy.
 */
namespace rqo240H {
    sealed class GRZ : System.ICloneable {
        /// <summary>
        /// Calls C on the nine fields in the order they are declared, and zeroes number between the
        /// fourth and fifth calls, matching where that field sits in the layout.
        /// </summary>
        public void V() {
            text1.C();
            text2.C();
            text3.C();
            text4.C();
            number = 0;
            text5.C();
            text6.C();
            text7.C();
            text8.C();
            text9.C();
        }
        public string Q() {
            string ret = text1.T();
            return ret;
        }
        public string F() {
            string ret = text2.T();
            return ret;
        }
        public string w() {
            string ret = text3.T();
            return ret;
        }
        public string M() {
            string ret = text4.T();
            return ret;
        }
        public int y() {
            int ret = number;
            return ret;
        }
        public string A() {
            string ret = text5.T();
            return ret;
        }
        public string J() {
            string ret = text6.T();
            return ret;
        }
        public string T() {
            string ret = text7.T();
            return ret;
        }
        public string p() {
            string ret = text8.T();
            return ret;
        }
        public string r() {
            string ret = text9.T();
            return ret;
        }
        /// <summary>
        /// MemberwiseClone copies field references, so the clone shares the same nine unM objects,
        /// and a later V on either instance calls C on those shared objects.
        /// </summary>
        public object Clone() {
            object ret = MemberwiseClone();
            return ret;
        }
        /// <summary>
        /// Each field starts with its own instance, so the getters have an object to call T on even
        /// before V runs.
        /// </summary>
        private unM text1 = new unM();
        private unM text2 = new unM();
        private unM text3 = new unM();
        private unM text4 = new unM();
        private int number;
        private unM text5 = new unM();
        private unM text6 = new unM();
        private unM text7 = new unM();
        private unM text8 = new unM();
        private unM text9 = new unM();
    }
}
