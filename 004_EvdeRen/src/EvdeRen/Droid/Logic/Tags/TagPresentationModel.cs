/*
 * Plain data holder for one tag as shown in the UI: its id, name, favorite flag and favorite
 * position.
 */
namespace EvdeRen.Droid.Logic.Tags
{
    public class TagPresentationModel
    {
        public string Id { get; set;}
        
        public string Name { get; set; }

        public bool IsFavorite { get; set; }
        
        public int FavoriteOrder { get; set; }
    }
}
