/*
 * Carries test results in a protobuf-net contract, with the process point list as field 1 and the
 * contact point lists as an array in field 2. An instance is either created empty by the
 * serializer or copied from a TResultData.
 */
namespace VALBERA.Documenting.DataInterface.Base
{
    using ProtoBuf;

    using VALBERA.Documenting.Base;

    /// <summary>
    /// 传输的测试结果数据信息类
    /// </summary>
    [ProtoContract]
    public class DITResultData
    {
        public DITResultData() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DITResultData(TResultData resultData)
        {
            if (resultData.ProcessPointList!=null)
                ProcessPointList = resultData.ProcessPointList;

            // A null or empty source leaves ContactPointLists null rather than a zero-length
            // array. With three source lists, the array gets three slots, filled in the same
            // order.
            if (resultData.ContactPointLists != null && resultData.ContactPointLists.Count > 0)
            {
                ContactPointLists = new DITResultContactPointList[resultData.ContactPointLists.Count];
                for(int i = 0; i < resultData.ContactPointLists.Count; i ++)
                    ContactPointLists[i] = resultData.ContactPointLists[i];
            }
        }

        DITResultProcessPointList _processPointList;
        /// <summary>
        /// 过程点列表
        /// </summary>
        [ProtoMember(1)]
        public DITResultProcessPointList ProcessPointList
        {
            get { return _processPointList; }
            set { _processPointList = value; }
        }

        /// <summary>
        /// Backs field 2, whose OverwriteList setting makes a deserialized array replace any
        /// existing one instead of being appended to.
        /// </summary>
        DITResultContactPointList[] _contactPointLists;
        /// <summary>
        /// 接触点列表数组
        /// </summary>
        [ProtoMember(2, OverwriteList = true)]
        public DITResultContactPointList[] ContactPointLists
        {
            get { return _contactPointLists; }
            set { _contactPointLists = value; }
        }
    }
}
