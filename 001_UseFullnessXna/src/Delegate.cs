namespace UseFullness
{
    /// <summary>
    /// Method that takes a reference argument and a regular argument.
    /// The reference argument is iterated first.
    /// ex) for each reference argument, execute all the regular arguments
    /// The callback method should look like this.
    /// private void func(ref <argOne> myRef, <argTwoType> myReg)
    /// </summary>
    /// <typeparam name="T1">Reference Argument</typeparam>
    /// <typeparam name="T2">Regular Argument</typeparam>
    /// <param name="obj1">Ref param of type T1</param>
    /// <param name="obj2">Iterated param of type T2</param>
    public delegate void RefActionFirst<T1, T2>(ref T1 obj1, T2 obj2);

    /// <summary>
    /// Method that takes a reference argument and a regular argument.
    /// The reference argument is iterated Last.
    /// ex) for each regular argument, execute all the reference arguments
    /// The callback method should look like this.
    /// private void func(<argOneType> myRef, ref <argTwoType> myReg)
    /// </summary>
    /// <typeparam name="T1">Regular Argument</typeparam>
    /// <typeparam name="T2">Reference Argument</typeparam>
    /// <param name="obj1">Iterated param of type T1</param>
    /// <param name="obj2">Ref param of type T2</param>
    public delegate void RefActionLast<T1, T2>(T1 obj1, ref T2 obj2);

    /// <summary>
    /// Method that takes a reference argument.
    /// The callback method should look like this.
    /// private void func(ref <argType> myRef)
    /// </summary>
    /// <typeparam name="T">The type of reference argument</typeparam>
    /// <param name="obj">Ref param of type T</param>
    public delegate void RefAction<T>(ref T obj);

    /// <summary>
    /// Method that takes in two reference arguments.
    /// The callback method should look like this.
    /// private void func(ref <argOneType> myRefOne, ref <argTwoType> myRefTwo)
    /// </summary>
    /// <typeparam name="T1">The type of reference argument one</typeparam>
    /// <typeparam name="T2">The type of reference argument two</typeparam>
    /// <param name="obj1">Ref param of type T1</param>
    /// <param name="obj2">Ref param of type T2</param>
    public delegate void RefAction<T1, T2>(ref T1 obj1, ref T2 obj2);
}
