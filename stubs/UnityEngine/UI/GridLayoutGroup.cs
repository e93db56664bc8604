// Stand-in for UnityEngine.UI.GridLayoutGroup: grid settings (cell size, spacing, constraint) kept as values.
namespace UnityEngine.UI
{
    /// <summary>Lays its children out in a grid; headless it keeps its settings.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>What fixes the grid's shape.</summary>
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        [SerializeField] Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] int m_ConstraintCount = 2;

        protected GridLayoutGroup() { }

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        /// <summary>Columns or rows fixed by the constraint (at least 1).</summary>
        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }
}
