/*
 * Collects a run's log text in memory rather than writing it anywhere: callers append lines
 * through the LogMessage methods and read the whole text back through GetAllMessages. Every append
 * is skipped while logging is off, which is the default unless the bool constructor turns it on.
 * LogMessageStart and a matching LogMessageEnd or LogMessageEndTimeStamp bracket a section,
 * shifting the shared IndentString so that lines logged between them sit one level deeper.
 */
using System;
using System.Text;

namespace NSIntegrationServiceCommon.Common
{
    
    public class ServiceLogging
    {
        private bool DoLogging;
        private int IndentSize;
        private char IndentChar;
        private int CurrentIndentLevel;
        /// <summary>
        /// Public, but Indent and Unindent rebuild it, so an outside change lasts only until the
        /// next section starts or ends.
        /// </summary>
        public string IndentString;
        private StringBuilder MessageText = new StringBuilder();


        public ServiceLogging()
        {
            InitServiceLogging();
        }

        /// <summary>
        /// Defaults are set first and the flag is overridden afterwards; reversing the two steps
        /// would switch logging back off.
        /// </summary>
        public ServiceLogging(bool doLogging)
        {
            InitServiceLogging();
            DoLogging = doLogging;
        }

        private void InitServiceLogging()
        {
            DoLogging = false;
            IndentSize = 2;
            CurrentIndentLevel = 0;
            IndentChar = ' ';
            IndentString = string.Empty;
        }


        public void LogMessage(string message)
        {
            if (DoLogging)
            {
                MessageText.Append(IndentString + message + Environment.NewLine);
            }
        }

        public void LogMessageTimeStamp(string message)
        {
            if (DoLogging)
            {
                MessageText.Append(Environment.NewLine + IndentString + message + "  " +
                    TimeStamp() + Environment.NewLine);
            }
        }


        /// <summary>
        /// The list is appended exactly as given, with no indent and no added line break.
        /// </summary>
        public void LogMessageList(string message, StringBuilder messageList)
        {
            if (DoLogging)
            {
                MessageText.AppendLine(IndentString + message);
                MessageText.Append(messageList);
            }
        }


        public void LogMessageError(string message)
        {
            if (DoLogging)
            {
                MessageText.Append(Environment.NewLine + IndentString + "Error:" + Environment.NewLine);
                MessageText.Append(IndentString + 
                    "--------------------------------------------" + Environment.NewLine);
                MessageText.Append(IndentString + message + Environment.NewLine);
                MessageText.Append(IndentString + 
                    "--------------------------------------------" + Environment.NewLine);
            }
        }

        public void LogMessageStart(string title)
        {
            if (DoLogging)
            {
                MessageText.Append(Environment.NewLine + IndentString + title + "  " + 
                    TimeStamp() + Environment.NewLine);
                MessageText.Append(IndentString + 
                    "--------------------------------------------" + Environment.NewLine);
                Indent();
            }
        }

        public void LogMessageEnd()
        {
            if (DoLogging)
            {
                Unindent();
                MessageText.Append(IndentString +
                    "--------------------------------------------" + Environment.NewLine);  
            }
        }

        public void LogMessageEndTimeStamp()
        {
            if (DoLogging)
            {
                Unindent();
                MessageText.Append(IndentString +
                    "--------------------------------------------" + Environment.NewLine);  
                // No line break follows the time stamp, so the next entry continues on the same
                // line unless it starts with one, as LogMessageTimeStamp, LogMessageError and
                // LogMessageStart do.
                MessageText.Append(IndentString + TimeStamp()); 
            }
        }

        private string TimeStamp()
        {
            // Local time as year-month-day, an underscore, hours, minutes and seconds run
            // together, then a dot and milliseconds.
            return String.Format("{0:yyyy-MM-dd_HHmmss.fff}", DateTime.Now);
        }
        
        private void Indent()
        {
            IndentString = string.Empty;        // Kill indentation

            CurrentIndentLevel++;

            // Rebuilds the prefix from the level: with IndentSize 2, level 2 gives four spaces.
            for (int i = 0; i < IndentSize * CurrentIndentLevel; i++)
            {
                IndentString += IndentChar.ToString();
            }                       
        }

        private void Unindent()
        {
            IndentString = string.Empty;        // Kill indentation

            // Holds the level at zero, rather than letting it go negative, when ends outnumber
            // starts.
            if (CurrentIndentLevel > 0)
            {
                CurrentIndentLevel--;
            }

            for (int i = 0; i < IndentSize * CurrentIndentLevel; i++)
            {
                IndentString += IndentChar.ToString();
            }            
        }

        public string GetAllMessages
        {
            get { return MessageText.ToString(); }
        }
    }
}
