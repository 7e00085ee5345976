using System;

namespace GeoNetworking.ThreadTestSuite
{
    /// <summary>
    /// Brings a model class back to its initial state by running its type initializer again.
    /// TypeInitializer.Invoke does nothing once the initializer has run, so its code is called directly.
    /// </summary>
    internal static class ModelState
    {
        /// <summary>
        /// Static field initializers are part of the type initializer, so collections such as the
        /// location table are replaced by empty ones too.
        /// </summary>
        public static unsafe void Reset(Type model)
        {
            ((delegate*<void>)model.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }
}
