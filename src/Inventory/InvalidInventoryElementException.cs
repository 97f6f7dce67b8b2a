/*
 * Exception carrying only a message, which is passed to the base Exception.
 */
using System;

namespace BoardKings.Inventory {
	
	public class InvalidInventoryElementException : Exception {

		public InvalidInventoryElementException(string message) : base(message) 
		{
		}
	}
}
