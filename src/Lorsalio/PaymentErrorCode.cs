/*
 * Why the store plug-in reports a payment as failed.
 */
namespace Lorsalio
{
    public enum PaymentErrorCode
    {
        Unknown,
        Cancelled,
    }
}
