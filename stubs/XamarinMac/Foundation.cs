// Stand-in for Xamarin.Mac's Foundation (NSObject, NSString, NSUrl, NSIndexSet, the binding attributes): not Xamarin's code;
// plain .NET objects. BeginInvokeOnMainThread queues the action for the host's main loop (AppKit/Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        public NSObject() { }

        // Outlet names the storyboard gave this object; the host finds controls by them.
        internal string Outlets;

        public virtual void AwakeFromNib() { }

        public void BeginInvokeOnMainThread(Action action)
        {
            AppKit.Host.Post(action);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public class NSString : NSObject
    {
        readonly string value;

        public NSString() : this("") { }
        public NSString(string value) { this.value = value; }

        public override string ToString() { return value; }
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string text) { Value = text; }

        public string Value { get; }
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        readonly List<(NSString Name, NSObject Value, NSRange Range)> attributes = new List<(NSString, NSObject, NSRange)>();

        public NSMutableAttributedString(string text) : base(text) { }

        /// <summary>
        /// Attributes are only stored in this stub: nothing reads them back, so they change no text
        /// that is shown, unlike AppKit, where they style the string.
        /// </summary>
        public void AddAttribute(NSString name, NSObject value, NSRange range)
        {
            attributes.Add((name, value, range));
        }
    }

    public struct NSRange
    {
        public NSRange(nint location, nint length)
        {
            Location = location;
            Length = length;
        }

        public nint Location;
        public nint Length;
    }

    public class NSNotification : NSObject { }

    public class NSUrl : NSObject
    {
        public NSUrl(string path) { Path = path; }

        public string Path { get; }
    }

    public class NSIndexSet : NSObject, IEnumerable<nuint>
    {
        readonly SortedSet<nuint> indexes;

        internal NSIndexSet(IEnumerable<nuint> indexes) { this.indexes = new SortedSet<nuint>(indexes); }

        public nuint Count { get { return (nuint)indexes.Count; } }

        public IEnumerator<nuint> GetEnumerator() { return indexes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }
}
