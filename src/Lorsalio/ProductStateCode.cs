/*
 * The store plug-in's state of a product's details (price, name ...): Done once they are in.
 */
namespace Lorsalio
{
    public enum ProductStateCode
    {
        None,
        Done,
    }
}
