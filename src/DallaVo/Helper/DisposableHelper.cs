/*
 * Disposes a non-null disposable and resets the caller's variable to default, so repeated calls do
 * nothing.
 */
using System;

namespace DallaVo.Helper
{

	public static class DisposableHelper
	{
        
        public static void DisposeAndMakeDefault<TDisposable>(ref TDisposable disposable) where TDisposable : IDisposable
		{
			if( disposable == null )
			{
				return;
			}

			disposable.Dispose();
			disposable							= default(TDisposable);
		}

    }

}
