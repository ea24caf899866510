// Stand-in for the training centre's Socrates server behind the SOAP DLL: answers the simulator's requests from the store file SocratesStore.xml beside this file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace SMKsocratesCOMDLL
{
    /// <summary>
    /// The server: reads a request's root element, works out the answer from the store (stations, students, plans,
    /// exercises, return codes) and what it was told (the station's software type and who is logged in on it, the sessions
    /// begun), keeps the
    /// sessions' results it receives in files under the temp folder, and hands the answer back on a later frame, as a
    /// reply over the network would come.
    /// </summary>
    internal static class SocratesServer
    {
        private const string StoreFile = "SocratesStore.xml";

        private static readonly List<(int frame, Action answer)> pending = new List<(int, Action)>();
        private static XElement store;
        private static XElement loggedStudent;
        private static string softwareType;
        private static readonly HashSet<XElement> releasedStations = new HashSet<XElement>();
        private static int lastSession;

        /// <summary>The folder where the server keeps the results of the sessions it received (one file a session).</summary>
        internal static string ResultsFolder => Path.Combine(Path.GetTempPath(), "SocratesServer");

        static SocratesServer()
        {
            FrameLoop.OnFrameUpdate += AnswerPending;
            // A new world (a test's fresh start) is a new day at the centre: the store is read again.
            FrameLoop.OnReset += () => { pending.Clear(); store = null; loggedStudent = null; softwareType = null; releasedStations.Clear(); };
        }

        public static void Send(string request, Action<string> onResponse)
        {
            string answer = Answer(XElement.Parse(request));
            int sent = Time.frameCount;
            pending.Add((sent, () => onResponse(answer)));
        }

        private static void AnswerPending()
        {
            foreach (var p in pending.Where(p => p.frame < Time.frameCount).ToArray())
            {
                pending.Remove(p);
                p.answer();
            }
        }

        private static string Answer(XElement request)
        {
            store ??= XElement.Load(FindStore());
            switch (request.Name.LocalName)
            {
                case "LOGIN_REQUEST": return Login(request).ToString();
                case "EXERCISE_INFO_REQUEST": return ExerciseInfo((string)request.Element("EXERCISE_ID")).ToString();
                case "SESSION_BEGIN_REQUEST": return SessionBegin(request).ToString();
                case "SESSION_END_REQUEST": return SessionEnd(request).ToString();
                case "LOGOUT_REQUEST": return Logout().ToString();
                default: throw new InvalidOperationException("Socrates: unknown request " + request.Name);
            }
        }

        /// <summary>
        /// The initial login (no AUTHENTICATION_TYPE: the student the station has, 106 where it has none; the station known by
        /// its serial number and software type) and the login screen's (the identity sent in the form AUTHENTICATION_TYPE
        /// names: BIOMETRY the fingerprint, otherwise the CPF, e-mail or CIP). The software type sent chooses the exercises.
        /// </summary>
        private static XElement Login(XElement request)
        {
            XElement student;
            softwareType = (string)request.Element("SW_TYPE");
            if (request.Element("AUTHENTICATION_TYPE") == null)
            {
                string serial = (string)request.Element("SIM_INFO")?.Element("SERIAL_NUMBER");
                XElement station = store.Elements("STATION").FirstOrDefault(s => (string)s.Attribute("SERIAL_NUMBER") == serial
                    && (string)s.Attribute("SW_TYPE") == softwareType);
                if (station == null)
                {
                    return Reply("LOGIN_RESPONSE", "UNKNOWN_STATION");
                }

                student = releasedStations.Contains(station) ? null : Student("ID", (string)station.Attribute("STUDENT"));
                if (student == null)
                {
                    return Reply("LOGIN_RESPONSE", "NO_STUDENT");
                }
            }
            else
            {
                bool byFingerprint = (string)request.Element("AUTHENTICATION_TYPE") == "BIOMETRY";
                student = byFingerprint
                    ? Student("FINGERPRINT", (string)request.Element("STUDENT_FINGERPRINT"))
                    : Student("CPF", (string)request.Element("STUDENT_CPF")) ?? Student("EMAIL", (string)request.Element("STUDENT_EMAIL"))
                        ?? Student("CIP", (string)request.Element("STUDENT_CIP"));
                if (student == null)
                {
                    return Reply("LOGIN_RESPONSE", "UNKNOWN_USER");
                }
            }

            loggedStudent = student;
            XElement plan = store.Elements("PLAN").FirstOrDefault(p => (string)p.Attribute("ID") == (string)student.Attribute("PLAN"));
            XElement answer = Reply("LOGIN_RESPONSE", "OK");
            answer.Add(new XElement("SESSION_ID", NewSessionId()),
                new XElement("CENTER_PROFILE", new XElement("CENTER_NAME", (string)store.Attribute("CENTER_NAME"))),
                new XElement("STUDENT_PROFILE",
                    new XElement("STUDENT_NAME", (string)student.Attribute("NAME")),
                    new XElement("STUDENT_GENDER", (string)student.Attribute("GENDER")),
                    new XElement("STUDENT_AGE", (string)student.Attribute("AGE")),
                    new XElement("STUDENT_CPF", (string)student.Attribute("CPF")),
                    new XElement("STUDENT_CIP", (string)student.Attribute("CIP")),
                    new XElement("STUDENT_ID", (string)student.Attribute("ID"))),
                // State "0" offers the exercise (a free practice, a teaching plan); "1" does not.
                new XElement("FREE_EXERCISE", new XElement("FREE_EXERCISE_STATE", student.Attribute("FREE_EXERCISE") != null ? "0" : "1")),
                new XElement("EXERCISES", new XElement("EXERCISE_STATE", plan != null ? "0" : "1"),
                    new XElement("COURSES", plan?.Elements("COURSE").Select(Course))));
            XElement scheduled = Exercise((string)student.Attribute("SCHEDULED"));
            if (scheduled != null)
            {
                XElement config = new XElement(scheduled.Element("EXERCISE_CONFIG"));
                config.AddFirst(new XElement("EXERCISE_ID", (string)scheduled.Attribute("ID")));
                answer.Add(new XElement("SCHEDULED_EXERCISE", config));
            }

            return answer;
        }

        private static XElement Course(XElement course)
        {
            return new XElement("COURSE",
                new XElement("COURSE_ID", (string)course.Attribute("ID")),
                new XElement("COURSE_NAME", (string)course.Attribute("NAME")),
                new XElement("COURSE_DESCRIPTION", (string)course.Attribute("DESCRIPTION")),
                new XElement("EXERCISES", course.Elements("EXERCISE").Select(e => Exercise((string)e.Attribute("ID"))).Select(e =>
                    new XElement("EXERCISE",
                        new XElement("EXERCISE_ID", (string)e.Attribute("ID")),
                        new XElement("EXERCISE_NAME", (string)e.Attribute("NAME")),
                        new XElement("EXERCISE_DESCRIPTION", (string)e.Attribute("DESCRIPTION")),
                        new XElement("EXERCISE_TYPE", (string)e.Attribute("TYPE") == "TEACHING_PLAN" ? "1" : "0")))));
        }

        /// <summary>
        /// The exercise's type, configuration, points and infractions (the ones it evaluates, each with its points); a
        /// teaching plan's exercise also its training-manager file (the centre's file shared into the station's streaming assets;
        /// where the centre has an exercise's folder as the editor saves it, the .tm file in it).
        /// </summary>
        private static XElement ExerciseInfo(string id)
        {
            XElement exercise = Exercise(id);
            if (exercise == null)
            {
                return Reply("EXERCISE_INFO_RESPONSE", "UNKNOWN_EXERCISE");
            }

            XElement answer = Reply("EXERCISE_INFO_RESPONSE", "OK");
            answer.Add(new XElement("EXERCISE_TYPE", (string)exercise.Attribute("TYPE")));
            if (exercise.Attribute("TM_FILE") != null)
            {
                string tm = Path.Combine(Application.streamingAssetsPath, (string)exercise.Attribute("TM_FILE"));
                answer.Add(new XElement("TM_FILEPATH", Directory.Exists(tm) ? Directory.GetFiles(tm, "*.tm").FirstOrDefault() : tm));
            }

            XElement points = exercise.Element("EXERCISE_POINTS");
            answer.Add(new XElement("EXERCISE_POINTS",
                    new XElement("SECURITY_POINTS", (string)points?.Attribute("SECURITY_POINTS")),
                    new XElement("EFFICIENCY_POINTS", (string)points?.Attribute("EFFICIENCY_POINTS"))),
                new XElement(exercise.Element("EXERCISE_CONFIG")),
                new XElement("EXERCISE_INFRACTIONS", exercise.Elements("INFRACTION").Select(i =>
                    new XElement("INFRACTION", new XElement("ID", (string)i.Attribute("ID")), new XElement("POINTS", (string)i.Attribute("POINTS"))))));
            return answer;
        }

        /// <summary>A new session for the logged student's exercise (its free exercise where the request names none).</summary>
        private static XElement SessionBegin(XElement request)
        {
            if (loggedStudent == null)
            {
                return Reply("SESSION_BEGIN_RESPONSE", "NO_SESSION");
            }

            string id = (string)request.Element("EXERCISE_ID");
            if (Exercise(string.IsNullOrEmpty(id) ? (string)loggedStudent.Attribute("FREE_EXERCISE") : id) == null)
            {
                return Reply("SESSION_BEGIN_RESPONSE", "UNKNOWN_EXERCISE");
            }

            XElement answer = Reply("SESSION_BEGIN_RESPONSE", "OK");
            answer.Add(new XElement("SESSION_ID", NewSessionId()));
            return answer;
        }

        /// <summary>Keeps what the simulator sent of the session (its results, infractions and goals) in a file of its own.</summary>
        private static XElement SessionEnd(XElement request)
        {
            if (loggedStudent == null)
            {
                return Reply("SESSION_END_RESPONSE", "NO_SESSION");
            }

            Directory.CreateDirectory(ResultsFolder);
            request.Save(Path.Combine(ResultsFolder, (string)request.Element("SESSION_ID") + ".xml"));
            return Reply("SESSION_END_RESPONSE", "OK");
        }

        /// <summary>The logged student leaves: the station's assignment is done, so the next initial login asks for a login.</summary>
        private static XElement Logout()
        {
            if (loggedStudent == null)
            {
                return Reply("LOGOUT_RESPONSE", "NO_SESSION");
            }

            foreach (XElement station in store.Elements("STATION").Where(s => (string)s.Attribute("STUDENT") == (string)loggedStudent.Attribute("ID")))
            {
                releasedStations.Add(station);
            }

            loggedStudent = null;
            return Reply("LOGOUT_RESPONSE", "OK");
        }

        private static XElement Reply(string root, string returnName)
        {
            XElement code = store.Elements("RETURN").Single(r => (string)r.Attribute("NAME") == returnName);
            return new XElement(root, new XElement("RETURN_CODE", (string)code.Attribute("CODE")),
                new XElement("RETURN_MESSAGE", (string)code.Attribute("MESSAGE")));
        }

        private static XElement Student(string attribute, string value)
        {
            return string.IsNullOrEmpty(value) ? null : store.Elements("STUDENT").FirstOrDefault(s => (string)s.Attribute(attribute) == value);
        }

        /// <summary>The exercise of that id among the logged station's software type's.</summary>
        private static XElement Exercise(string id)
        {
            return string.IsNullOrEmpty(id) ? null : store.Elements("EXERCISE")
                .FirstOrDefault(e => (string)e.Attribute("ID") == id && (string)e.Attribute("SW_TYPE") == softwareType);
        }

        private static string NewSessionId()
        {
            return string.Format("{0:yyyyMMddHHmmss}{1:D3}", DateTime.UtcNow, ++lastSession % 1000);
        }

        /// <summary>The store beside this file's folder in stubs/, found from the program's folder upwards.</summary>
        private static string FindStore()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "stubs", "VendorDlls", StoreFile);
                if (File.Exists(path))
                {
                    return path;
                }
            }

            throw new FileNotFoundException("Socrates: the server's store is missing", StoreFile);
        }
    }
}
