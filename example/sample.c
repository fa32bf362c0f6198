#include <stdio.h>
#include <stdlib.h>

int add(int a, int b)
{
	return a + b;
}

int main()
{
	int n, i, s;
	scanf("%d", &n);
	s = 0;
	for (i = 0; i < n; i++)
	{
		s = add(s, i);
	}
	if (s > 10)
	{
		printf("big\n");
	}
	else
		printf("small\n");
	return 0;
}
