/*
 * Wraps the worker jobs as a repeated list of WorkerInfo sub-messages under tag 1, with filenumber
 * as a required varint under tag 2.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace NFMsg
{
    /// <summary>
    /// Worker jobs with the file number.
    /// </summary>
    [Serializable, ProtoContract(Name = @"WorkerData")]
    public class WorkerData : IExtensible
    {
        /// <summary>
        /// Never null, and entries are added in place on read. Two entries with the same configid
        /// are both kept.
        /// </summary>
        private readonly List<WorkerInfo> _workers = new List<WorkerInfo>();
        private int _filenumber;
        private IExtension extensionObject;

        [ProtoMember(1, Name = @"workers", DataFormat = DataFormat.Default)]
        public List<WorkerInfo> workers
        {
            get { return this._workers; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"filenumber", DataFormat = DataFormat.TwosComplement)]
        public int filenumber
        {
            get { return this._filenumber; }
            set { this._filenumber = value; }
        }
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
