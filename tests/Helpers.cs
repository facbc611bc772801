using System;
using System.IO;
using System.Reflection;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Helpers
{
    /// <summary>Starts a game type or "scene:Name" as the example does, with saves in a new folder.</summary>
    public static Runner Launch(string start, params string[] input)
    {
        // A new GUID folder under temp for each launch keeps saves from other tests out.
        string saves = Path.Combine(Path.GetTempPath(), "bbb-tests", Guid.NewGuid().ToString("N"));
        return Runner.Launch(start, input, saves);
    }

    /// <summary>Reads a field of a script, private too.</summary>
    public static T Get<T>(object obj, string field)
    {
        // DeclaredOnly looks at one type only, so the loop walks up the base types to find
        // inherited private fields.
        for (Type t = obj.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(obj);
        }
        // The field is in none of the types up the chain.
        throw new ArgumentException("no field " + field);
    }
}
