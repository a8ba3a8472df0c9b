using CommonTypesParms;

namespace FileManager
{
    #region License

    /// <summary>
    /// Features can be turned On or Off
    /// </summary>
    public enum FeatureID
    {
        /// <summary>
        /// Use -1 when no feature matches; 0 stands for all features together.
        /// </summary>
        Unknown = -1,
        ALLFeatures = 0,
        AutoScan = 1
    }//FeatureID

    /// <summary>
    /// Results of the key validation
    /// </summary>
    public enum KeyResult
    {
        /// <summary>
        /// Anything other than OK means the key check failed at some stage, given in the order of
        /// the later entries.
        /// </summary>
        OK,				    // Everything is OK
        NoValidKey,		    // the KEY portion did NOT validate
        OKKeyOnly,          // only the Key validated
        NoValidMAC,		    // valid key, but MAC DID NOT validate
        Expired,		    // valid key+MAC, but EXPIRED
        InvalidDate	        // valid key+MAC, but a DATE ERROR	        
    }//KeyResult

    #endregion

}//FileManager
