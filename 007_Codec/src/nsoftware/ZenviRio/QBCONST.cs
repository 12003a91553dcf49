namespace nsoftware.ZenviRio
{
    /// <summary>
    /// Certificate store types, as the certificate component numbers them.
    /// </summary>
    public enum QBCONST
    {
        QB_CERT_STORE_TYPE_USER = 0,
        QB_CERT_STORE_TYPE_MACHINE = 1,
        QB_CERT_STORE_TYPE_PFX = 2
    }
}
