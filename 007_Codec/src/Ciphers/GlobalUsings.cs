// The Ciphers classes throw the library's coded exception as CacheException; it is Codec.CodedException.
global using CacheException = Codec.CodedException;
