// Stands in for the MvvmCross Messenger and Email plugins (not served here): in-process messages and a recorded e-mail request.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxPluginAttribute : Attribute
    {
    }
}

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>Holds the subscription: it lives as long as the subscriber keeps this token (or, for Strong, for good).</summary>
    public sealed class MvxSubscriptionToken
    {
        internal MvxSubscriptionToken(Type messageType, Action<object> deliver)
        {
            MessageType = messageType;
            Deliver = deliver;
        }

        internal Type MessageType { get; }
        internal Action<object> Deliver { get; }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>Delivers each message synchronously, on the publisher's thread, to every live subscription of its type.</summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly List<WeakReference<MvxSubscriptionToken>> _Subscriptions = new List<WeakReference<MvxSubscriptionToken>>();
        private readonly List<MvxSubscriptionToken> _StrongTokens = new List<MvxSubscriptionToken>();

        /// <summary>
        /// The tag is ignored in this stub, while MvvmCross keeps it with the subscription so that
        /// subscriptions can be counted by tag.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            var token = new MvxSubscriptionToken(typeof(TMessage), message => deliveryAction((TMessage)message));
            lock (_Subscriptions)
            {
                _Subscriptions.RemoveAll(w => !w.TryGetTarget(out _));
                _Subscriptions.Add(new WeakReference<MvxSubscriptionToken>(token));
                if (reference == MvxReference.Strong)
                {
                    _StrongTokens.Add(token);
                }
            }
            return token;
        }

        /// <summary>
        /// Delivery here stays synchronous on the publisher's thread, unlike MvvmCross, which hands
        /// the call to the main thread.
        /// </summary>
        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Subscribe(deliveryAction, reference, tag);
        }

        /// <summary>
        /// Delivery here stays synchronous on the publisher's thread, unlike MvvmCross, which runs
        /// it on a thread pool thread.
        /// </summary>
        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            return Subscribe(deliveryAction, reference, tag);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<MvxSubscriptionToken> live;
            lock (_Subscriptions)
            {
                live = _Subscriptions.Select(w => w.TryGetTarget(out var token) ? token : null)
                    .Where(t => t != null && t.MessageType.IsInstanceOfType(message))
                    .ToList();
            }
            foreach (var token in live)
            {
                token.Deliver(message);
            }
        }
    }
}

namespace MvvmCross.Plugin.Email
{
    public interface IMvxComposeEmailTask
    {
        void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false);
    }

    /// <summary>Opens no mail app: keeps the last e-mail asked for.</summary>
    public class MvxComposeEmailTask : IMvxComposeEmailTask
    {
        public string To { get; private set; }
        public string Cc { get; private set; }
        public string Subject { get; private set; }
        public string Body { get; private set; }
        public bool IsHtml { get; private set; }

        public void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false)
        {
            To = to;
            Cc = cc;
            Subject = subject;
            Body = body;
            IsHtml = isHtml;
        }
    }
}
