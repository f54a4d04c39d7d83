MCS = mcs
GTK = -pkg:gtk-sharp-2.0 -r:System.Web

all: LiveBB.exe ForumStub.exe

LiveBB.exe: $(wildcard src/LiveBB/*.cs src/Egg/*.cs)
	$(MCS) $(GTK) -out:$@ $^

ForumStub.exe: stubs/ForumStub.cs
	$(MCS) -out:$@ $^

LiveBB.Tests.dll: LiveBB.exe $(wildcard tests/*.cs)
	$(MCS) -target:library $(GTK) -pkg:nunit -r:LiveBB.exe -out:$@ $(filter %.cs,$^)

# The tests need a display with a system tray: Xvfb, and trayer in it.
test: all LiveBB.Tests.dll
	xvfb-run -a sh -c 'trayer & sleep 1; nunit-console -nologo -noresult LiveBB.Tests.dll; r=$$?; kill $$!; exit $$r'

clean:
	rm -f *.exe *.dll *.mdb

.PHONY: all test clean
