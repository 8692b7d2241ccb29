/*
 * Static logging helpers that prefix messages with their caller and pass them to
 * UnityEngine.Debug.Log. Each helper is gated by a compile-time constant, so nothing is logged
 * while the constant is false. E and D read the caller's stack frame, while the Func overload
 * finds the caller with a regex over stack-trace text. It calls the function only when logging is
 * on, so costly strings are never built otherwise.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;

namespace jalriNor.Devs
{
    public class Logger 
    {
        // For development. Enable for debug mode
        private const Boolean ERROR = false;
        private const Boolean DEBUG = false;
        /// <summary>
        /// Every message goes through this one delegate, so reassigning it redirects all output.
        /// </summary>
        private static Action<object> logAction = UnityEngine.Debug.Log;

        public static void E(object message)
        {
            if (ERROR)
            {
                try
                {
                    StackTrace stackTrace = new StackTrace();
                    // Frame 1 is the method that called this one.
                    StackFrame stackFrame = stackTrace.GetFrame(1);
                    var fileName = stackFrame.GetFileName();
                    var position = stackFrame.GetFileLineNumber();
                    var methodName = stackFrame.GetMethod().Name;
                    var className = stackFrame.GetMethod().ReflectedType.Name;

                    logAction(string.Format("Error--{0} ({1}: float {2}): {3}", className, fileName, position,
                        message));
                }
                catch (Exception e)
                {
                    // If any lookup throws, for instance on a null ReflectedType, the bare message
                    // is logged and then the exception.
                    logAction(message);
                    logAction(e);
                }
            }
        }

        public static void D(object message)
        {
            if (DEBUG)
            {
                try
                {
                    StackTrace stackTrace = new StackTrace();
                    StackFrame stackFrame = stackTrace.GetFrame(1);
                    var fileName = stackFrame.GetFileName();
                    var position = stackFrame.GetFileLineNumber();
                    var methodName = stackFrame.GetMethod().Name;
                    var className = stackFrame.GetMethod().ReflectedType.Name;

                    logAction(string.Format("Debug--{0} ({1}: float {2}): {3}", className, fileName, position,
                        message));
                }
                catch (Exception e)
                {
                    logAction(message);
                    logAction(e);
                }
            }
        }

        public static void D(Func<string> func)
        {
            if (DEBUG)
            {
                try
                {
                    // Skipping one frame starts the trace at the caller of D, so the first regex
                    // match refers to it.
                    String stackTrace =new System.Diagnostics.StackTrace(1).ToString();
                    
                    //(?<=at\s).*\.[^(]*  -> class and method (format: MonoBehavior.var)
                    //(?<=at\s).*                             -> package and class and methods
                    //(?<=\s).*:\d*       -> class and line position

                    Regex stackTraceRegex = new Regex(@"(?<=at\s).*\.[^(]*");
                    MatchCollection matches = stackTraceRegex.Matches(stackTrace);

                    // Only the first match is used; with none, the prefix is empty.
                    String methodName = matches.Count > 0 ? matches[0].Value : "";
                    // func runs only here, inside the try, so an exception it throws is logged
                    // instead of passed to the caller.
                    logAction(string.Format( "Debug--{0}: {1}", methodName, func()));
                }
                catch (Exception e)
                {
                    logAction(e);
                }
            }
        }
    }
}
