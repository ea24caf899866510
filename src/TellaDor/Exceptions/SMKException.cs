/*
 * Exception that carries an error group and code. The integer-code constructor stores the code as
 * text, and FullErrorCode joins the two as group_code; for example, 20 and 1 give "20_1".
 */
using System;

namespace TellaDor.Exceptions
{
    public class SMKException : Exception
    {
        public int group;
        public string code;
        public SMKException(int group, int code, String message) : base(message)
        {
            this.group = group;
            this.code = code.ToString();
        }

        public SMKException(int group, String code, String message) : base(message)
        {
            this.group = group;
            this.code = code;
        }

        public String FullErrorCode
        {
            get
            {
                return (group + "_" + code);
            }
        }
    }
}
