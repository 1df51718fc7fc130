namespace DORVERIO.Internal
{
    /// <summary>
    /// Different types of export operation
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// Explicit values 10, 20, 30 should stay fixed if stored or compared numerically.
        /// </summary>
        Proposals   = 10,
        Approvals   = 20,
        Detailing   = 30
    }
}
