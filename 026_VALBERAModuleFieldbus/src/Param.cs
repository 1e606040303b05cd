/*
 * Describes one parameter with a fixed name, label, size, parameter code, access code and store
 * code, while index and unit stay writable. Three lists hold sub-parameters, enumeration entries
 * and related parameter names. Each list starts empty in the constructor, and only its contents
 * can be changed from outside.
 */
using System.Collections.Generic;

namespace VALBERA.Module.Fieldbus
{
    public class Param
    {
        public readonly string strName;
        public readonly string strLabel;

        /// <summary>
        /// Unlike size and the codes, index is not readonly, so it can be reassigned after
        /// construction.
        /// </summary>
        public ushort index;

        public readonly ushort size;
        public readonly FFParmCode emParmCode;
        public readonly FFAccessCode emAccess;
        public readonly FFStoreCode emStoreType;

        public string strUnit;

        private List<Param> subParam_;
        private List<EnumParam> enumItem_;
        private List<string> relatedParameters_;

        public Param(string strName, string strLabel, ushort index, ushort size, FFParmCode emParmCode, FFAccessCode emAccess, FFStoreCode emStoreType, string strUnit)
        {
            this.strName = strName;
            this.strLabel = strLabel;
            this.index = index;
            this.size = size;
            this.emParmCode = emParmCode;
            this.emAccess = emAccess;
            this.emStoreType = emStoreType;
            this.strUnit = strUnit;

            // These lists are created here so the getters never return null; their private setters
            // let callers add or remove items but not swap a list.
            this.subParam = new List<Param>();
            this.enumItem = new List<EnumParam>();
            this.Relations = new List<string>();
        }


        #region Links & relations

        public List<Param> subParam
        {
            get
            {
                return subParam_;
            }
            private set
            {
                subParam_ = value;
            }
        }

        public List<EnumParam> enumItem
        {
            get
            {
                return enumItem_;
            }
            private set
            {
                enumItem_ = value;
            }
        }

        /// <summary>
        /// Related parameters are kept as plain name strings, not as Param references.
        /// </summary>
        public List<string> Relations
        {
            get
            {
                return relatedParameters_;
            }
            private set
            {
                relatedParameters_ = value;
            }
        }
        #endregion
    }
}
