/*
 * Declares the queue approval states and the kinds of identifier that can name a customer.
 */
namespace SyvoRa.Model
{
    public enum QueueStatus
    {
        Queued = 1,
        Approved,
        Rejected,
        ApprovalProcessCompleted
    }

    public enum CustomerIdType
    {
        CustomerId = 1,
        MobileNo,
        EmailId,
        AccountId
    }
}
