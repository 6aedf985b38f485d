using System;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Settings of the correspondence batch task; the task manager keeps them as XML.
    /// </summary>
    [Serializable]
    public class CorrespondenceRunTaskCondition
    {
        public bool StopOnError { get; set; }
        public bool StopOnPresortFailure { get; set; }
    }
}
