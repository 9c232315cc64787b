using WebForm1.Units;
using WebForm1;
using System.Runtime.CompilerServices;

//The tests reach the unit's internal classes, such as TextDeviceFactory.
[assembly: InternalsVisibleTo("DataGridEdit.Tests")]
