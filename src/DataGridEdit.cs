using WebForm1.Units;
using WebForm1;
