/*
 * Tests SystemContextImpl's singleton getter, its cached helpers and the native dispatch callback
 * it creates. The callback pointer is read by reflection from the private
 * m_pfnDispatchMessageCallback field, which the context, RegisterManagerImpl and iTunesDecryptImpl
 * all hold. The test then turns that pointer back into a delegate so it can call it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using CYSAREX.Framework.Core;
using CYSAREX.Implement;
using Xunit;

namespace CYSAREX.Tests
{
    /// <summary>
    /// There is one context a process, so every test that touches it is here and shares one
    /// aggregator.
    /// </summary>
    public class SystemContextTests
    {
        private class RecordingAggregator : IEventAggregator
        {
            public readonly List<object> Messages = new List<object>();

            public void Publish(object message)
            {
                Messages.Add(message);
            }
        }

        private static readonly RecordingAggregator Aggregator = new RecordingAggregator();

        private static SystemContextImpl Context
        {
            get { return SystemContextImpl.GetInstance(Aggregator); }
        }

        private static unsafe IntPtr DispatchCallback(object owner)
        {
            FieldInfo field = owner.GetType().GetField("m_pfnDispatchMessageCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reflection returns the void* field boxed as a Pointer; Pointer.Unbox opens it into a
            // raw pointer, which is cast to IntPtr so it can be compared.
            return (IntPtr)Pointer.Unbox(field.GetValue(owner));
        }

        [Fact]
        public void GetInstanceReturnsTheFirstContext()
        {
            // The second aggregator is ignored: whichever call comes first fixes the instance.
            Assert.Same(Context, SystemContextImpl.GetInstance(new RecordingAggregator()));
        }

        [Fact]
        public void EachGetterBuildsItsHelperOnce()
        {
            SystemContextImpl context = Context;
            Func<object>[] getters =
            {
                context.GetMediaAnalysizer, context.GetMediaConverter, context.GetHeicConverter,
                context.GetRegisterManager, context.GetBackupEditor, context.GetBackupDecrypter,
                context.GetEnvFitManager
            };
            foreach (Func<object> getter in getters)
            {
                object helper = getter();
                Assert.NotNull(helper);
                Assert.Same(helper, getter());
            }
            // The context creates a non-null callback, and both helpers built with one must hold
            // that same pointer.
            Assert.NotEqual(IntPtr.Zero, DispatchCallback(context));
            Assert.Equal(DispatchCallback(context), DispatchCallback(context.GetRegisterManager()));
            Assert.Equal(DispatchCallback(context), DispatchCallback(context.GetBackupDecrypter()));
        }

        [Fact]
        public void DispatchCallbackPublishesUntilDisposed()
        {
            SystemContextImpl context = Context;
            // Marshal turns the native pointer back into a managed delegate, so the test calls it
            // as native code would.
            DispatchMessageDelegate callback = Marshal.GetDelegateForFunctionPointer<DispatchMessageDelegate>(DispatchCallback(context));

            callback("before dispose");
            Assert.Contains("before dispose", Aggregator.Messages);

            context.Dispose();
            callback("after dispose");
            // After Dispose, calling the callback must no longer reach the aggregator.
            Assert.DoesNotContain("after dispose", Aggregator.Messages);
        }
    }
}
