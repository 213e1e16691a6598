// Stand-in for Xamarin.Mac's Foundation namespace: the members the project calls, on plain .NET objects.
// Part of the console AppKit host (see Host.cs); written from the project's callers.
using System;
using AppKit;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }

    public class NSObject : IDisposable
    {
        public NSObject() { }
        protected NSObject(IntPtr handle) { }

        public virtual void AwakeFromNib() { }

        // Work posted here runs on the main thread, in the order it was posted.
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

        /// <summary>
        /// Does nothing here; Xamarin.Mac releases the native object.
        /// </summary>
        public void Dispose() { }
    }

    public class NSString : NSObject
    {
        readonly string value;
        public NSString() : this("") { }
        public NSString(string value) { this.value = value; }
        public static explicit operator NSString(string value) => value == null ? null : new NSString(value);
        public override string ToString() => value;
    }

    public class NSDate : NSObject
    {
        readonly DateTime utc;
        public NSDate(DateTime time) { utc = time.ToUniversalTime(); }
        public static explicit operator DateTime(NSDate date) => date.utc;
    }

    public struct NSRange
    {
        public NSRange(nint location, nint length) { Location = location; Length = length; }
        public nint Location;
        public nint Length;
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string value) { Value = value; }
        public string Value { get; }
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string value) : base(value) { }
        /// <summary>
        /// Ignores all its arguments in this stub, unlike Foundation, which sets the attribute over
        /// the range.
        /// </summary>
        public void AddAttribute(NSString key, NSObject value, NSRange range) { }
    }

    public class NSUrl : NSObject
    {
        public NSUrl(string path) { Path = path; }
        public string Path { get; }
    }
}
