// Stand-in for PlayFab.Json (JSON handed on to Newtonsoft.Json), the PlayFab Android push plug-in (no device here:
// it only logs) and PlayFab's UUnit test runner (finds the UUnitTestCase classes and runs their [UUnitTest] methods).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PlayFab.Json
{
    public static class JsonConvert
    {
        public static T DeserializeObject<T>(string json) { return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json); }
    }
}

namespace PlayFab
{
    public static class PlayFabAndroidPlugin
    {
        /// <summary>
        /// Only logs the sender id; the real PlayFab Android plug-in passes it on to the device's
        /// push service to register for notifications.
        /// </summary>
        public static void Init(string senderId)
        {
            UnityEngine.Debug.Log("PlayFabAndroidPlugin.Init: no push service on this device (" + senderId + ")");
        }
    }
}

namespace PlayFab.UUnit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class UUnitTestAttribute : Attribute
    {
    }

    public class UUnitTestCase
    {
        public virtual void SetUp() { }
        public virtual void TearDown() { }
    }

    public class UUnitTestResult
    {
        public readonly List<string> Failures = new List<string>();
        public int Run;

        public string Summary()
        {
            return Run + " tests run, " + Failures.Count + " failed" + string.Concat(Failures.Select(f => Environment.NewLine + f));
        }
    }

    public class UUnitTestSuite
    {
        private readonly Queue<KeyValuePair<Type, MethodInfo>> tests = new Queue<KeyValuePair<Type, MethodInfo>>();
        private readonly UUnitTestResult result = new UUnitTestResult();

        public void FindAndAddAllTestCases(Type baseType)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } });
            foreach (var type in types.Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract))
            {
                foreach (var method in type.GetMethods().Where(m => m.IsDefined(typeof(UUnitTestAttribute))))
                {
                    tests.Enqueue(new KeyValuePair<Type, MethodInfo>(type, method));
                }
            }
        }

        /// <summary>Runs the next test; true once none is left.</summary>
        public bool RunOneTest()
        {
            if (tests.Count == 0)
            {
                return true;
            }
            var test = tests.Dequeue();
            var instance = (UUnitTestCase)Activator.CreateInstance(test.Key);
            result.Run++;
            try
            {
                instance.SetUp();
                test.Value.Invoke(instance, null);
                instance.TearDown();
            }
            catch (Exception e)
            {
                result.Failures.Add(test.Key.Name + "." + test.Value.Name + ": " + (e.InnerException ?? e).Message);
            }
            return tests.Count == 0;
        }

        public UUnitTestResult GetResults() { return result; }
    }
}
