/*
 * Holds an ordered list of custom SCPI command definitions and finds the one an incoming command
 * head matches. FindIndex checks entries in list order and returns the first whose key count,
 * query form, mandatory end keys and head regex fit the input. Remove and Contains reuse it, so
 * they follow those matching rules rather than exact string equality.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace SelreFen.Protocols.SCPI
{
    public class CustomCommandCollection
    {
        /// <summary>
        /// Order matters because FindIndex returns the first match, so an earlier, broader entry
        /// hides later ones.
        /// </summary>
        List<CustomCommandInfo> commands;
        public CustomCommandCollection()
        {
            commands = new List<CustomCommandInfo>();
        }

        public int Count
        {
            get
            {
                return commands.Count;
            }
        }

        /// <summary>
        /// 新增命令,例如：:MY:CMD#1:CMD#2。
        /// 事件handler會收到2個string類型的參數。
        /// </summary>
        /// <param name="cmd">新增命令</param>
        public void Add(string cmd)
        {
            commands.Add(new CustomCommandInfo(cmd));
        }

        /// <summary>
        /// 插入命令,例如：:MY:CMD#1:CMD#2。
        /// 事件handler會收到2個string類型的參數。
        /// </summary>
        /// <param name="index">欲插入的位置</param>
        /// <param name="cmd">新增命令</param>
        public void Insert(int index, string cmd)
        {
            // List.Insert throws if index is negative or greater than Count; inserting at 0 gives
            // the entry the highest lookup priority.
            commands.Insert(index, new CustomCommandInfo(cmd));
        }

        public void Clear()
        {
            commands.Clear();
        }

        public bool RemoveAt(int index)
        {
            // An out-of-range index returns false instead of throwing, unlike GetOne.
            if (index < 0 || index >= commands.Count)
            {
                return false;
            }

            commands.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// 移除整個指令
        /// 例如:"*IDN?"
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public bool Remove(string head)
        {
            // Matching uses the FindIndex rules, so a short-form or case-different head removes
            // the entry it resolves to; only the first match is removed.
            int i = FindIndex(head);
            if (i >= 0)
            {
                RemoveAt(i);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determine whether a command of the specified head exists in the command list.
        /// </summary>
        /// <param name="head">The command head. EX. ":MEASurement[:CHANnel<X>]:TYPE?"</param>
        /// <returns></returns>
        public bool Contains(string head)
        {
            if (this.FindIndex(head) != (-1))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Get the index of the command which starts with the value.
        /// </summary>
        /// <param name="head">The head of the command to match. EX. ":MEASurement[:CHANnel<X>]:TYPE?"</param>
        /// <returns></returns>
        public int FindIndex(string head)
        {
            // Heads beginning with ':*', containing '::', or holding more than one '*' are
            // rejected as unmatched.
            if (head.Length >= 2)
            {
                if (head[0] == ':' && head[1] == '*')
                {
                    return -1;
                }
            }
            if (head.Replace("::", string.Empty).Length != head.Length)
                return -1;

            if (ScpiParser.CountOf(head, '*') > 1)
                return -1;

            if (head.StartsWith(":"))
            {
                head = head.Remove(0, 1);
            }

            // A trailing ':ECHO' or ':ECHO?' is stripped and the '?' is kept, so
            // ':MEAS:TYPE:ECHO?' is looked up as 'MEAS:TYPE?'.
            head = Regex.Replace(head, @"^(.+):ECHO(\?)?$", "$1$2", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Keys are split on ':' with the '?' removed, and their count (e.g. 2 for
            // 'MEAS:TYPE?') must fall within the entry's MinHeadKeyCount..MaxHeadKeyCount.
            string[] inputHeadKeys = ScpiParser.SplitString(head.Replace("?", string.Empty), ':');
            int inputHeadKeyCount = inputHeadKeys.Length;
            for (int i = 0; i < commands.Count; i++)
            {
                if (inputHeadKeyCount >= commands[i].MinHeadKeyCount && inputHeadKeyCount <= commands[i].MaxHeadKeyCount)
                {
                    // Heads starting with '*' only match entries that also start with '*', by
                    // whole-head case-insensitive equality; all other heads skip those entries.
                    if (head[0] == '*')
                    {
                        if (commands[i].Head[0] == '*')
                        {
                            if (head.Equals(commands[i].Head, StringComparison.CurrentCultureIgnoreCase))
                            {
                                return i;
                            }
                        }
                        continue;
                    }
                    else
                    {
                        if (commands[i].Head[0] == '*')
                            continue;
                    }

                    // Query and non-query forms never match each other: both heads must end in '?'
                    // or neither may.
                    if (head.EndsWith("?") && commands[i].Head.EndsWith("?") || (!head.EndsWith("?") && !commands[i].Head.EndsWith("?")))
                    {
                        // Entries without '#' check their mandatory first and last keys directly
                        // before trying the regex.
                        if (ScpiParser.CountOf(commands[i].Head, '#') == 0)
                        {
                            string[] cmdHeadKeys = ScpiParser.SplitString(commands[i].Head.Replace("?", string.Empty), ':');
                            int skipQuestionCount = 0;
                            // A first key not starting with '[' is mandatory; any '[' in it, such
                            // as one opening an optional next key, is removed before comparing.
                            if (cmdHeadKeys[0].StartsWith("[") == false)
                            {
                                if (KeyIsEqual(inputHeadKeys[0], cmdHeadKeys[0].Replace("[", string.Empty)))
                                {
                                    skipQuestionCount++;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // In the same way, a last key not ending in ']' must match the input's
                            // last key.
                            if (cmdHeadKeys[cmdHeadKeys.Length - 1].EndsWith("]") == false)
                            {
                                if (KeyIsEqual(inputHeadKeys[inputHeadKeys.Length - 1], cmdHeadKeys[cmdHeadKeys.Length - 1].Replace("]", string.Empty)))
                                {
                                    skipQuestionCount++;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // If the matched end keys already cover every key (e.g.
                            // MaxHeadKeyCount 2 with both ends matched), the entry matches without
                            // the regex; otherwise HeadRegexExpression decides.
                            if (commands[i].MaxHeadKeyCount > skipQuestionCount)
                            {
                                if (Regex.IsMatch(head, commands[i].HeadRegexExpression, RegexOptions.IgnoreCase | RegexOptions.Compiled))
                                {
                                    return i;
                                }
                            }
                            else
                            {
                                return i;
                            }
                        }
                        else
                        {
                            // Entries containing '#' are matched by their regex alone.
                            if (Regex.IsMatch(head, commands[i].HeadRegexExpression, RegexOptions.IgnoreCase | RegexOptions.Compiled))
                            {
                                return i;
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// 取得指定位置的命令資訊
        /// </summary>
        /// <param name="index">命令的位置</param>
        /// <returns></returns>
        public CustomCommandInfo GetOne(int index)
        {
            return commands[index];
        }

        /// <summary>
        /// 取得命令表中全部的命令
        /// </summary>
        /// <returns>自訂命令陣列</returns>
        public CustomCommandInfo[] GetAll()
        {
            // Returns a new array, so later adds or removes don't change it, though the
            // CustomCommandInfo objects are shared.
            return commands.ToArray();
        }

        /// <summary>
        /// 判斷所輸入的命令KEY與客戶自訂KEY是否相同
        /// </summary>
        private bool KeyIsEqual(string inputKey, string custumKey)
        {
            // A key matches when the input equals the whole custom key or exactly its short form,
            // ignoring case; e.g. 'MEASurement' accepts 'MEASUREMENT' or 'meas' but not 'MEASU'.
            int shortFormLength = LenthofShortForm(custumKey);

            if (inputKey.Length == custumKey.Length)
            {
                if (inputKey.Equals(custumKey, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;

                }
            }
            else if (inputKey.Length == shortFormLength)
            {
                if (inputKey.Equals(custumKey.Substring(0, shortFormLength), StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 取得長命令的短命令的長度
        /// </summary>
        private int LenthofShortForm(string str)
        {
            // The short form is the prefix before the first lowercase letter: 'CHANnel' gives 4,
            // and a key with no lowercase gives its full length, so only the full key matches.
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsLower(str, i))
                {
                    return i;
                }
            }
            return str.Length;
        }
    }
}
