namespace MovieMaker.Communication
{
    public static class CommandModelExtension
    {
        /// <summary>
        /// Appends the other's commands in order; a null other adds nothing.
        /// </summary>
        public static void Combine(this CommandModel self, CommandModel other)
        {
            if (other != null)
            {
                self.AddRange(other);
            }
        }

        /// <summary>
        /// The same as Combine(other).
        /// </summary>
        public static void Combine(this CommandModel self, CommandModel other, bool flag)
        {
            Combine(self, other);
        }
    }
}
