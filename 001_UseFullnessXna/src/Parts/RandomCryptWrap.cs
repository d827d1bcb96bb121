using System; //IDisposable/Random
using System.Security.Cryptography; //RandomNumberGenerator

namespace UseFullness {
    /// <summary>Wrapper used to supply the random generator with
    /// a System.Security.Cryptography concrete type</summary>
    /// <remarks>This class is not static, the methods are faster by
    /// using the same Wrap class repeatedly. This class is disposable
    /// and should be disposed of after its finished using it.</remarks>
    public sealed class RandomCryptWrap : RandomCrypt {
        /// <summary>The random number generator that this class wraps around</summary>
        private RandomNumberGenerator _gen = null;

        /// <summary>Create a wrap around a random number generator</summary>
        /// <param name="gen">The generator to wrap</param>
        public RandomCryptWrap( RandomNumberGenerator gen ) {
            if( gen == null ) throw new ArgumentNullException( "gen" );
            _gen = gen;
        }

        /// <summary>Gets the underlying type of the current random number generator</summary>
        /// <returns>The type information of the underying generator</returns>
        public Type GetUnderlyingType() {
            return _gen.GetType();
        }

        /// <summary>Check if the class is disposed and throw an exception if so</summary>
        private void checkDisposed() {
            IDisposableCheck check = _gen as IDisposableCheck;
            // The wrapper counts as disposed if it is disposed itself or if a wrapped generator
            // exposing IDisposableCheck reports disposal.
            if( IsDisposed || check != null && check.IsDisposed )
                throw new ObjectDisposedException( this.GetType().FullName );
        }

        /// <summary>Release the resources used by this instance but not our generator</summary>
        new public void Dispose() {
            // This hides the base Dispose but only forwards to it; the wrapped generator stays
            // open for its owner.
            base.Dispose();
        }

        /// <summary>Releases resources used specific for this type then calls base's Dispose</summary>
        /// <param name="disposing">True if we should close managed resources</param>
        protected override void Dispose( bool disposing ) {
            if( IsDisposed ) return;

            base.Dispose( disposing );
            // Only the reference to the generator is dropped; the generator itself is not disposed
            // here.
            _gen = null;
        }

        /// <summary>Release all resources held within the generator</summary>
        public void DisposeUnderlying() {
            if( IsDisposed ) return;
            // The generator must be disposed before Dispose runs, because Dispose clears _gen.
            _gen.Dispose();
            Dispose();
        }

        /// <summary>Fills an array of bytes with a cryptographically strong sequence of values.</summary>
        /// <param name="data">A random array of bytes.</param>
        public override void GetBytes( byte[] data ) {
            // This check runs on every call because Dispose clears _gen.
            checkDisposed();
            _gen.GetBytes( data );
        }

        /// <summary>Fills an array of bytes with a cryptographically
        /// strong sequence of random nonzero values</summary>
        /// <param name="data">A random array of bytes.</param>
        public override void GetNonZeroBytes( byte[] data ) {
            checkDisposed();
            _gen.GetNonZeroBytes( data );
        }
    } //class
} //namespace
