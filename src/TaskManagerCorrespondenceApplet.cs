/*
 * Hosts the correspondence task-manager user control as a contained applet and keeps a
 * CorrespondenceRunTaskCondition, which holds two flags, in applet state under one key. TaskConfig
 * converts that state to and from XML text, SetDefaultValues seeds an empty condition, InitialLoad
 * copies the flags into controls, and OnValidate and GetCondition read the controls back into
 * state. Every access rereads state through GetTaskConditionStateValue, which substitutes a fresh
 * default and reports an exception-severity result when nothing is stored. m_RunConfig is a shared
 * working copy that each of those reads overwrites.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;

namespace Welririx.Core.Correspondence {

    public class TaskManagerCorrespondenceApplet : ContainedVisualApplet, ICalendarBasedTaskApplet {

        /// <summary>
        /// Page name that PageUrl combines with PagePath and that TaskConfigPageName returns.
        /// </summary>
        private string m_TASKMANAGERCORRESPONDENCEAscx = "TaskManagerCorrespondence.ascx";
        /// <summary>
        /// State key under which the run condition is saved and read.
        /// </summary>
        private const string m_SVRUNTASKCONDITION = "RunTaskCondition";
        /// <summary>
        /// Working copy that every state read replaces, so it reflects the last read rather than a
        /// separately kept value.
        /// </summary>
        private CorrespondenceRunTaskCondition m_RunConfig = new CorrespondenceRunTaskCondition();

        protected override string PageUrl {
            get {
                return PagePath + "/" + m_TASKMANAGERCORRESPONDENCEAscx;
            }
        }


        public string TaskConfig {
            get {

                XmlSerializer s = new XmlSerializer(typeof(CorrespondenceRunTaskCondition));
                StringBuilder sb = new StringBuilder();
                StringWriter w = new StringWriter(sb);

				Core.Result theResult = Result.Success;

                // The getter serializes the stored condition only when the lookup succeeds. With
                // nothing stored, the lookup fails and the getter returns an empty string.
                theResult = GetTaskConditionStateValue(m_SVRUNTASKCONDITION, out m_RunConfig);

                if(theResult && m_RunConfig != null)
                    s.Serialize(w, m_RunConfig);

                return sb.ToString();

            }
            set {

                XmlSerializer s = new XmlSerializer(typeof(CorrespondenceRunTaskCondition));
                StringReader r = null;

                // An empty string skips deserialization, so the current working copy is saved
                // unchanged.
                if (value.Length > 0) {
                    r = new StringReader(value);

                    m_RunConfig = (CorrespondenceRunTaskCondition)s.Deserialize(r);

                }
                SaveStateValue(m_SVRUNTASKCONDITION, m_RunConfig);
            }
        }
        public string TaskConfigPageName {
            get {
                return m_TASKMANAGERCORRESPONDENCEAscx;
            }
        }
        /// <summary>
        /// These overloads default taskKey to 1 and pass null as the final argument of the
        /// five-argument InitViewEx.
        /// </summary>
        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig) {
            return InitViewEx(p_Key, p_Id, p_sConfig, 1);

        }

        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey) {
            return InitViewEx(p_Key, p_Id, p_sConfig, taskKey, (object)null);
        }

        protected override Result InitialLoad() {
			Core.Result theResult = Result.Success;
            if (m_RunConfig != null)
                theResult += SetControlValues();

            return theResult;
        }

        /// <summary>
        /// Saving a new default condition means later reads find a stored value instead of
        /// returning the not-found result.
        /// </summary>
        protected override Result SetDefaultValues() {
            Result theResult = Result.Success;
            theResult = base.SetDefaultValues();
            SaveStateValue(m_SVRUNTASKCONDITION, new CorrespondenceRunTaskCondition());
            return theResult;

        }
        private Result SetControlValues() {
			Core.Result theResult = Result.Success;

            // Control values are set only when the stored condition was read successfully, and
            // results from each step accumulate with +=.
            theResult += GetTaskConditionStateValue(m_SVRUNTASKCONDITION, out m_RunConfig);
            if (theResult && m_RunConfig != null) {
                theResult += SetControlValue("cbStopOnError", m_RunConfig.StopOnError);
                theResult += SetControlValue("cbStopOnPresortFailure", m_RunConfig.StopOnPresortFailure);
            }
            return theResult;
        }


        /// <summary>
        /// scheduleKey is not used. Controls are read into state first, then state is reread, and
        /// condition stays null when any step fails.
        /// </summary>
        public Result GetCondition(int scheduleKey, out object condition) {
			Core.Result theResult = Result.Success;

            condition = null;
            theResult = GetControlValues();

            theResult += GetTaskConditionStateValue(m_SVRUNTASKCONDITION, out m_RunConfig);

            if (theResult) {
                condition = m_RunConfig;
            }

            return theResult;

        }

        public override Result OnValidate() {
            return GetControlValues();
        }


        /// <summary>
        /// Each flag is cast to bool and saved as soon as it is read. A missing control adds an
        /// exception result but does not stop the other flag from being processed.
        /// </summary>
        private Result GetControlValues() {
			Core.Result theResult = Result.Success;

            theResult = GetTaskConditionStateValue(m_SVRUNTASKCONDITION, out m_RunConfig);
            if (theResult && m_RunConfig != null) {
                object objStopOnError = GetControlValueContaining("cbStopOnError");
                object objStopOnPresortFailure = GetControlValueContaining("cbStopOnPresortFailure");

                if (objStopOnError != null) {
                    m_RunConfig.StopOnError = (bool)objStopOnError;
                    SaveStateValue(m_SVRUNTASKCONDITION, m_RunConfig);
                }
                else {
                    theResult += new Result(this, 0,
                        ResultSeverity.Exception, "Null Component objStopOnError in GetControlvalues().");

                }
                if (objStopOnPresortFailure != null) {
                    m_RunConfig.StopOnPresortFailure = (bool)objStopOnPresortFailure;
                    SaveStateValue(m_SVRUNTASKCONDITION, m_RunConfig);
                }
                else {
                    theResult += new Result(this, 0,
                        ResultSeverity.Exception, "Null Component objStopOnPresortFailure in GetControlvalues().");

                }

            }



            return theResult;
        }


        private Result GetTaskConditionStateValue(string p_sValueType, out CorrespondenceRunTaskCondition p_objStateValue) {
			Core.Result theResult = Result.Success;

            CorrespondenceRunTaskCondition objStateValueCache;
            objStateValueCache = new CorrespondenceRunTaskCondition();


            object objStateValue = null;
            // For example, with nothing stored under the key, the caller receives a new default
            // condition alongside a failed result.
            objStateValue = GetStateValue(p_sValueType);
            if (objStateValue != null)
                objStateValueCache = (CorrespondenceRunTaskCondition)objStateValue;
            else
                theResult += new Result(this, 0, ResultSeverity.Exception, "StateValue NOT FOUND in GetApplyDepositsRunStateValue.");

            p_objStateValue = objStateValueCache;

            return theResult;
        }
    }
}
