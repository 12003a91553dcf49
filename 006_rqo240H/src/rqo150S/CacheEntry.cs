namespace rqo150S {
    internal sealed class CacheEntry {
        public long Timestamp;
        public object Value;
        public bool IsExpired(int seconds) {
            long elapsed = aQH.d() - Timestamp;
            // Threshold is seconds times 1000 and must be strictly exceeded: for 5, elapsed 5000
            // stays unexpired.
            bool expired = elapsed > seconds * 1000;
            return expired;
        }
    }
}
