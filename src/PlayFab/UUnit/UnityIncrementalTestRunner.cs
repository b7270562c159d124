/*
 * Runs the UUnit test cases one per frame: Start fills the suite, each Update runs one test, and
 * when RunOneTest returns true the results summary is logged and the runner's GameObject
 * destroyed.
 */
using UnityEngine;
 
namespace PlayFab.UUnit
{
    public class UnityIncrementalTestRunner : MonoBehaviour
    {
        UUnitTestSuite suite = new UUnitTestSuite();
 
        public UnityIncrementalTestRunner()
        {
        }
 
        /// <summary>
        /// USE THIS METHOD TO ADD TEST CASES TO YOUR TEST SUITE.
        /// </summary>
        public void Start()
        {
            suite.FindAndAddAllTestCases(typeof(UUnitTestCase));
        }
 
        public void Update()
        {
            if (suite.RunOneTest())
            {
                UUnitTestResult results = suite.GetResults();
                Tools.GoTrianLog.Log(results.Summary());
                Destroy(gameObject);
            }
        }
    }
}
