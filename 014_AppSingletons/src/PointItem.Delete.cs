namespace App.Singletons
{
    public sealed partial class PointItem
    {
        /// <summary>
        /// Only a point of the points model not yet deleted can be deleted.
        /// </summary>
        public bool CanDelete()
            {
            return !m_deleted && IsPointItem(m_modelItem);
            }
    }
}
