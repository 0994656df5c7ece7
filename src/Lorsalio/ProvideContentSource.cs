/*
 * Why the store plug-in hands over a product's content: a new purchase or a restored one.
 */
namespace Lorsalio
{
    public enum ProvideContentSource
    {
        Purchase,
        Restore,
    }
}
