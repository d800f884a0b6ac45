using SQLite;

namespace EvdeRen.Data.Tags
{
    // A tag marked favourite for a category, with its place in the category's favourites.
    public class CategoryTagBinding
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string TagId { get; set; }
        public string CategoryId { get; set; }
        public int FavoriteOrder { get; set; }
        public int FavoriteWeight { get; set; }
        public long Timestamp { get; set; }
        public bool Deleted { get; set; }
    }
}
