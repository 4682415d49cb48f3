using System;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    #region DECLARATION
    // function GetEventPlayerChatString takes nothing returns string
    public class GetEventPlayerChatString : DHJassNativeFunction
    {
        /// <summary> Initializes a new instance of the <see cref="GetEventPlayerChatString" /> class. </summary>
        public GetEventPlayerChatString()
        {
            // takes nothing
            CreateArguments();
        }

        /// <summary>
        /// returns string
        /// </summary>
        protected override DHJassValue Run()
        {
            // Native for the text of the current chat event, read from the innermost trigger's
            // event data.
            if (DHJassExecutor.TriggerStack.Peek().TryGetValue("chatString", out object chatString))
            {
                // ToString is called on the stored object, so a non-string value still comes back
                // as text.
                return new DHJassString(null, chatString.ToString());
            }

            // Outside a chat event, the call is logged and returns a default string.
            Console.WriteLine($"GetEventPlayerChatString failed!");

            return new DHJassString();
        }
    }
    #endregion
}
