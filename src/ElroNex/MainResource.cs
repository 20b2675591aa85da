namespace ElroNex
{
    /// <summary>
    /// Anchors MainResource.resx, the texts that CInfoStringName looks up.
    /// </summary>
    internal class MainResource
    {
    }
}
