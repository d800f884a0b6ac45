using SQLite;

namespace EvdeRen.Data.Tags
{
    // Legacy per-category tag, kept for the migration to TagNew.
    public class Tag
    {
        /// <summary>
        /// UId is the SQLite primary key for this table.
        /// </summary>
        [PrimaryKey]
        public string UId { get; set; }
        public string Name { get; set; }
        public string OwnerUId { get; set; }
        public int Order { get; set; }
        public bool IsFavourite { get; set; }
        public long TimeStamp { get; set; }
        public bool Deleted { get; set; }
    }
}
