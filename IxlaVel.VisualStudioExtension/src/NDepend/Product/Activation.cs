namespace NDepend.Product.Activation {
    /// <summary>
    /// The activation state handed from the start-up check to the kernel.
    /// </summary>
    public interface IActivationObjects {
    }
}
