using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs a test's body with the game, the stand-ins, the player and the tests loaded afresh, so that
/// every singleton and static event starts anew, as Unity's domain reload on each play gives.
/// </summary>
public static class Isolated
{
    private static string[] Own = { "Game", "Player", "Tests" };

    public static void Run(Action body)
    {
        var context = new FreshContext();
        Type type = context.LoadFromAssemblyName(typeof(Isolated).Assembly.GetName()).GetType(body.Method.DeclaringType.FullName);
        object target = null;
        if (!body.Method.IsStatic)
        {
            // A lambda's closure: a new one in the fresh load, with the captured plain values.
            target = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in body.Method.DeclaringType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                type.GetField(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, field.GetValue(body.Target));
            }
        }
        MethodInfo method = type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        using (context.EnterContextualReflection())
        {
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    private class FreshContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }
}
