namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Status of a correspondence schedule. The values follow All without gaps, because the
    /// schedule lookup takes a status's name from the list of names by its value.
    /// </summary>
    public enum CorrespondenceStatus
    {
        All = 0,
        Scheduled = 1,
        Processing = 2,
        Failed = 3,
        Cancelled = 4,
        Resend = 5
    }

    /// <summary>
    /// How the correspondence of a setup goes out. 0 is left for "by the contact's preference".
    /// </summary>
    public enum CorrespondenceDelivery
    {
        EMail = 1,
        SaveToFileSystem = 2,
        SaveToAppSpace = 3
    }

    public enum CorrespondenceMime
    {
        Pdf,
        Rtf
    }
}
