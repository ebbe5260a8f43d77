// Stand-in for Xamarin.Mac's ObjCRuntime (Class): not Xamarin's code; finds a managed class by its [Register] name.
using System;
using System.Linq;
using Foundation;

namespace ObjCRuntime
{
    public static class Class
    {
        // The type whose [Register] name is `name`, searched in every loaded assembly.
        public static Type Lookup(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.GetCustomAttributes(typeof(RegisterAttribute), false)
                    .Cast<RegisterAttribute>().Any(r => r.Name == name));
        }
    }
}
