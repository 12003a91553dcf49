// The Ciphers classes throw the library's coded exception as CacheException; it is Codec.CodedException.
global using CacheException = Codec.CodedException;
// The certificate dialog (CertificateManagerForm) names its certificate record CertificateInfo; it is App.Networking.Certificate.
global using CertificateInfo = App.Networking.Certificate;
