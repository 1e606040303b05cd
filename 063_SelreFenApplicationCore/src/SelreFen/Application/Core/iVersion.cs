/*
 * Parses version texts such as "CDP V2.3.1" into a category and four integer parts, and compares
 * them. Setting Text reparses everything, so category and tokens follow the last Text set. The
 * category-and-token constructor is the exception, since it bypasses parsing. The ordering
 * operators only work within one category and an equal token count, and across categories every
 * ordering test is false.
 */
using System;
using System.Text.RegularExpressions;
using SelreFen.Conversion;

namespace SelreFen.Application.Core
{
    public class iVersion
    {
        public static iVersion Default = new iVersion("XXX V00.00");
        string _Text = string.Empty;
        string _category = string.Empty;
        int[] _token = null;

        public string Text
        {
            get
            {
                return _Text;
            }
            // Every assignment, including those from the constructors, resets category and tokens
            // first. A null or empty value leaves an empty token array, so Major through Revision
            // return -1 and comparisons against parsed versions are false.
            set
            {
                _Text = value;
                //變數初始化
                _category = "";
                _token = new int[0];
                //設定版本號
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // The category is the run of non-space characters before the V, and it may be
                // empty. Two dotted numbers are required and two more are optional, and case is
                // ignored. Example: "CDP V2.3.1" gives category "CDP" and tokens [2,3,1,0]. Text
                // that does not match keeps the empty token array.
                Match regItem = Regex.Match(_Text, @"(?<1>^\S*)\s*V(?<2>\d+)\.(?<3>\d+)(?:\.(?<4>\d+))?(?:\.(?<5>\d+))?",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (regItem.Success)
                {
                    //第一組字串
                    //parse version token into int array....
                    _category = regItem.Groups[1].Value;
                    // A match always yields four slots. An absent optional part has an empty group
                    // value, and a slot is filled only when TextConverter.IsInteger accepts its
                    // text; otherwise it stays 0. The pattern has six groups, group 0 included, so
                    // the Groups.Count - 2 bound admits all four slots.
                    _token = new int[4];
                    for (int i = 0; i < _token.Length; i++)
                    {
                        if (i < regItem.Groups.Count - 2 && TextConverter.IsInteger(regItem.Groups[i + 2].Value))
                            _token[i] = int.Parse(regItem.Groups[i + 2].Value);
                    }//end indexer
                }//end if
            }//end set
        }//end public property Text

        public string Category
        {
            get { return _category; }
            private set { _category = value; }
        }

        public int[] Token
        {
            get { return _token; }
        }
        /// <summary>
        /// Returns -1 when there is no first part, which separates an unparsed version from a real
        /// 0.
        /// </summary>
        public int Major
        {
            get
            {
                if (_token != null && _token.Length > 0)
                    return _token[0];
                else return -1;
            }
        }

        public int Minor
        {
            get
            {
                if (_token != null && _token.Length > 1)
                    return _token[1];
                else return -1;
            }
        }

        public int Build
        {
            get
            {
                if (_token != null && _token.Length > 2)
                    return _token[2];
                else return -1;
            }
        }

        public int Revision
        {
            get
            {
                if (_token != null && _token.Length > 3)
                    return _token[3];
                else return -1;
            }
        }




        public iVersion()
        {
            this.Text = string.Empty;
        }//end ctor

        public iVersion(string text)
        {
            this.Text = text;
        }//end ctor

        /// <summary>
        /// Stores the category and the given array reference directly and leaves Text empty, so
        /// ToString returns "N/A".
        /// </summary>
        public iVersion(string category, int[] token)
        {
            this.Category = category;
            _token = token;
        }//end ctor

        public override string ToString()
        {
            return (string.IsNullOrEmpty(_Text) ? "N/A" : Text);
        }

        public override int GetHashCode()
        {
            return this.Text.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same token array until either one's
        /// Text is set.
        /// </summary>
        public iVersion Clone()
        {
            return (iVersion)base.MemberwiseClone();
        }

        /// <summary>
        /// Two nulls are equal, and one null is unequal. Otherwise category, token count and every
        /// token must agree, so "V1.0" and "V01.00" are equal even though their Text differs.
        /// </summary>
        public static bool operator ==(iVersion v1, iVersion v2)
        {
            if (Object.Equals(v1, null) || Object.Equals(v2, null))
                return Object.Equals(v1, v2);
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                    if (v1.Token[i] != v2.Token[i]) return false;
            }
            else
            {
                return false;
            }

            return true;
        }//end == operator funcs

        public static bool operator !=(iVersion v1, iVersion v2)
        {
            if (Object.Equals(v1, null) || Object.Equals(v2, null))
                return !Object.Equals(v1, v2);
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                    if (v1.Token[i] != v2.Token[i]) return true;
            }
            else
            {
                return true;
            }

            return false;
        }//end != operator funcs

        /// <summary>
        /// Compares the parts left to right and decides at the first difference: [1,2,0,0] &gt;
        /// [1,1,9,0] is true at the second part. Equal versions, different categories, different
        /// token counts and a null side all give false.
        /// </summary>
        public static bool operator >(iVersion v1, iVersion v2)
        {
            if (Object.Equals(v1, null) || Object.Equals(v2, null))
                return false;
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                {
                    if (v1.Token[i] > v2.Token[i])
                        return true;
                    else if (v1.Token[i] == v2.Token[i])
                        continue;
                    else
                        break;
                }
            }
            return false;
        }//end >operator funcs

        /// <summary>
        /// Mirrors &gt;, with the same false results for mismatched or null operands. For such
        /// pairs both a &gt; b and a &lt; b are false.
        /// </summary>
        public static bool operator <(iVersion v1, iVersion v2)
        {
            if (Object.Equals(v1, null) || Object.Equals(v2, null))
                return false;
            if (v1.Category == v2.Category && v1.Token.Length == v2.Token.Length)
            {
                for (int i = 0; i < v1.Token.Length; i++)
                {
                    if (v1.Token[i] < v2.Token[i])
                        return true;
                    else if (v1.Token[i] == v2.Token[i])
                        continue;
                    else
                        break;
                }
            }
            return false;
        }//end < operator funcs

    }//end class
}
