/*
 * Turns a known client progress message into a numeric step code and sends it to the server as an
 * XML request. A fixed table maps each exact message string to a step number. ReportClientStep
 * looks the message up and returns quietly on a miss. On a hit it builds an XML document whose
 * header comes from Common.WriteInputHeader. It adds one element carrying the step and an extra
 * integer, then hands the document to Http.RequestWww.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
namespace Protocol
{
    /// <summary>
    /// Holds no instance state; reporting goes through the static method and the static table.
    /// </summary>
    public class ClientStepReport
    {
        /// <summary>
        /// Keys must match the caller's text exactly under the default ordinal, case-sensitive
        /// comparer, including spaces and punctuation. Values run from 1 to 102 in table order, and
        /// a repeated key would make the initializer's Add throw when the type is first used.
        /// </summary>
        static Dictionary<string, int> StepDict = new Dictionary<string, int>
        {
            {"DungeonNormal Start 1010",1},
            {"CinemaPlayer Start MapId:1010",2},
            {"CinemaPlayer End MapId:1010",3},
            {"DgBattle Start MapId:1010",4},
            {"DgBattle End(lose) MapId:1010",5},
            {"DgBattle End(win) MapId:1010",6},
            {"DungeonNormal End(lose) 1010",7},
            {"DungeonNormal End(clear) 1010",8},
            {"Tutorial Start sceneNo:2",9},
            {"Tutorial End sceneNo:2",10},
            {"DungeonNormal Start 1020",11},
            {"CinemaPlayer Start MapId:1020",12},
            {"CinemaPlayer End MapId:1020",13},
            {"DgBattle Start MapId:1020",14},
            {"DgBattle End(lose) MapId:1020",15},
            {"DgBattle End(win) MapId:1020",16},
            {"DungeonNormal End(lose) 1020",17},
            {"DungeonNormal End(clear) 1020",18},
            {"Tutorial Start sceneNo:3",19},
            {"Tutorial End sceneNo:3",20},
            {"Tutorial Start sceneNo:4",21},
            {"Tutorial End sceneNo:4",22},
            {"Tutorial Start sceneNo:5",23},
            {"Tutorial End sceneNo:5",24},
            {"Tutorial Start sceneNo:6",25},
            {"Tutorial End sceneNo:6",26},
            {"Tutorial Start sceneNo:7",27},
            {"Tutorial End sceneNo:7",28},
            {"DungeonNormal Start 1030",29},
            {"CinemaPlayer Start MapId:1030",30},
            {"CinemaPlayer End MapId:1030",31},
            {"DgBattle Start MapId:1030",32},
            {"DgBattle End(lose) MapId:1030",33},
            {"DgBattle End(win) MapId:1030",34},
            {"DungeonNormal End(lose) 1030",35},
            {"DungeonNormal End(clear) 1030",36},
            {"Tutorial Start sceneNo:9",37},
            {"Tutorial End sceneNo:9",38},
            {"Tutorial Start sceneNo:101",39},
            {"Tutorial End sceneNo:101",40},
            {"DungeonNormal Start 1040",41},
            {"CinemaPlayer Start MapId:1040",42},
            {"CinemaPlayer End MapId:1040",43},
            {"DgBattle Start MapId:1040",44},
            {"DgBattle End(lose) MapId:1040",45},
            {"DgBattle End(win) MapId:1040",46},
            {"DungeonNormal End(lose) 1040",47},
            {"DungeonNormal End(clear) 1040",48},
            {"Tutorial Start sceneNo:11",49},
            {"Tutorial End sceneNo:11",50},
            {"Tutorial Start sceneNo:12",51},
            {"Tutorial End sceneNo:12",52},
            {"Tutorial Start sceneNo:120",53},
            {"Tutorial End sceneNo:120",54},
            {"DungeonNormal Start 1050",55},
            {"CinemaPlayer Start MapId:1050",56},
            {"CinemaPlayer End MapId:1050",57},
            {"DgBattle Start MapId:1050",58},
            {"DgBattle End(lose) MapId:1050",59},
            {"DgBattle End(win) MapId:1050",60},
            {"DungeonNormal End(lose) 1050",61},
            {"DungeonNormal End(clear) 1050",62},
            {"Tutorial Start sceneNo:13",63},
            {"Tutorial End sceneNo:13",64},
            {"DungeonNormal Start 1060",65},
            {"CinemaPlayer Start MapId:1060",66},
            {"CinemaPlayer End MapId:1060",67},
            {"DgBattle Start MapId:1060",68},
            {"DgBattle End(lose) MapId:1060",69},
            {"DgBattle End(win) MapId:1060",70},
            {"DungeonNormal End(lose) 1060",71},
            {"DungeonNormal End(clear) 1060",72},
            {"Tutorial Start sceneNo:15",73},
            {"Tutorial End sceneNo:15",74},
            {"Tutorial Start sceneNo:17",75},
            {"Tutorial End sceneNo:17",76},
            {"DungeonNormal Start 1070",77},
            {"CinemaPlayer Start MapId:1070",78},
            {"CinemaPlayer End MapId:1070",79},
            {"DgBattle Start MapId:1070",80},
            {"DgBattle End(lose) MapId:1070",81},
            {"DgBattle End(win) MapId:1070",82},
            {"DungeonNormal End(lose) 1070",83},
            {"DungeonNormal End(clear) 1070",84},
            {"DungeonNormal Start 2010",85},
            {"CinemaPlayer Start MapId:2010",86},
            {"CinemaPlayer End MapId:2010",87},
            {"DgBattle Start MapId:2010",88},
            {"DgBattle End(lose) MapId:2010",89},
            {"DgBattle End(win) MapId:2010",90},
            {"DungeonNormal End(lose) 2010",91},
            {"DungeonNormal End(clear) 2010",92},
            {"Tutorial Start sceneNo:19",93},
            {"Tutorial End sceneNo:19",94},
            {"DungeonNormal Start 2020",95},
            {"CinemaPlayer Start MapId:2020",96},
            {"CinemaPlayer End MapId:2020",97},
            {"DgBattle Start MapId:2020",98},
            {"DgBattle End(lose) MapId:2020",99},
            {"DgBattle End(win) MapId:2020",100},
            {"DungeonNormal End(lose) 2020",101},
            {"DungeonNormal End(clear) 2020",102},
        };
        /// <summary>
        /// Does nothing, since every member used for reporting is static.
        /// </summary>
        public ClientStepReport()
        {
        }

        /// <summary>
        /// Callers pass one of the table's message strings, and param is sent unchanged as the
        /// second attribute. For example, "DgBattle End(win) MapId:1020" with param 5 sends step
        /// "16" and param1 "5".
        /// </summary>
        public static void ReportClientStep(string stepDesc, int param = 0)
        {
            int step = 0;
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key, so this keeps null input on the silent-return
            // path.
            if (stepDesc == null || !StepDict.TryGetValue(stepDesc, out step))
            {
                // Strings missing from the table, including ones that differ only in case or
                // spacing, produce no request and no error.
                return;
            }
            
            XmlDocument xmlDoc = new XmlDocument();
            // The element returned here is the parent for the report entry, and the request name
            // "client_step_report_input" is passed in alongside the document.
            XmlNode node = Common.WriteInputHeader(xmlDoc, "client_step_report_input", true, true);
            // AppendChild returns the node it was given, and CreateElement yields an XmlElement,
            // so the cast succeeds and SetAttribute is available.
            var item = node.AppendChild(xmlDoc.CreateElement("client_step_report")) as XmlElement;
            // Sends the looked-up table number as text, not the original message string.
            item.SetAttribute("step", step.ToString());
            item.SetAttribute("param1", param.ToString());
            // Sends the finished document under the "client_step_report" name; the document is
            // built fresh on each call, so no XML is shared between reports.
            Http.RequestWww("client_step_report", xmlDoc, false);
        }
    }
}
