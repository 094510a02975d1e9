namespace SyvoRa.Classes
{
    /// <summary>
    /// Trap codes that the repositories send; a C-member's value is its number.
    /// </summary>
    public enum eTrapChat
    {
        DeQueueForgetCustomer = 5000001,
        C5000108 = 5000108,
        C5000534 = 5000534,
        C5000536 = 5000536,
        C5000537 = 5000537,
        C5000539 = 5000539,
        C5000608 = 5000608,
        C5000609 = 5000609
    }
}
