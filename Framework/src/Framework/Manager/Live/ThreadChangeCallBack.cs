/*
 * Declares an internal callback type whose handlers receive a list of strings.
 */
using System.Collections.Generic;

namespace ObviVex.Framework.Manager.Live
{
    internal delegate void ThreadChangeCallBack(List<string> callBack);
}
